/*
 * Master row for one effect of a planning card, a string name with an int value and a positive
 * flag, plus a parser that turns the name into SuccessCardEffectEnum.
 */
using System;
using UnityEngine;

namespace Minerel.Model.Master
{
    /// <summary>
    /// サクセス企画カードの効果マスタモデル
    /// </summary>
    [Serializable]
    public class SuccessPlanningCardEffect : IMasterRecordKey
    {
        public int id;
        
        /// <summary>
        /// サクセス企画カードのID
        /// </summary>
        public int planningCardId;
        
        /// <summary>
        /// 正の効果か否か
        /// </summary>
        public bool positive;
        
        /// <summary>
        /// 効果名
        /// ・"Shuffle":デッキをシャッフルする
        /// ・"Discard":カードを捨てて、ドロー
        /// ・"NoTurnElapsed":ターン経過なし
        /// ・"WildGroup": 自分のデッキをワイルドグループにする
        /// ・"IntimacyDuplationByGroup":指定グループのパーソナルのみ親密上昇量が2倍
        /// ・"DetainPartnerOneTurnByGroup":指定グループのパーソナル1枚1ターン拘束
        /// ・"DetainPartnerTwoTurnsByGroup":指定グループのパーソナル1枚2ターン拘束
        /// </summary>
        public string effect;
        
        /// <summary>
        /// 効果の値
        /// </summary>
        public int value;


        public int RecordKey => this.id;

        
        /// <summary>
        /// Parses on every read; an effect string outside the switch throws when this property is
        /// accessed, not when the row is loaded.
        /// </summary>
        public SuccessCardEffectEnum Effect => StringToEffect(effect);

        
        /// <summary>
        /// Accepts fifteen exact, case-sensitive names, each mapped to the enum member of the same
        /// name: the seven listed on the effect field, plus GetPoint and GetBondsEvidence for
        /// Power, Technique and Speed, plus PointUp and IntimacyUp.
        /// </summary>
        public static SuccessCardEffectEnum StringToEffect(string value)
        {
            switch (value)
            {
                // The order of the cases carries no meaning, because string case labels must be
                // distinct and at most one can match.
                case "GetPointPower":
                    return SuccessCardEffectEnum.GetPointPower;
                case "GetPointTechnique":
                    return SuccessCardEffectEnum.GetPointTechnique;
                case "GetPointSpeed":
                    return SuccessCardEffectEnum.GetPointSpeed;
                case "GetBondsEvidencePower":
                    return SuccessCardEffectEnum.GetBondsEvidencePower;
                case "GetBondsEvidenceTechnique":
                    return SuccessCardEffectEnum.GetBondsEvidenceTechnique;
                case "GetBondsEvidenceSpeed":
                    return SuccessCardEffectEnum.GetBondsEvidenceSpeed;
                case "PointUp":
                    return SuccessCardEffectEnum.PointUp;
                case "IntimacyUp":
                    return SuccessCardEffectEnum.IntimacyUp;
                case "Shuffle":
                    return SuccessCardEffectEnum.Shuffle;
                case "Discard":
                    return SuccessCardEffectEnum.Discard;
                case "NoTurnElapsed":
                    return SuccessCardEffectEnum.NoTurnElapsed;
                case "WildGroup":
                    return SuccessCardEffectEnum.WildGroup;
                case "IntimacyDuplationByGroup":
                    return SuccessCardEffectEnum.IntimacyDuplationByGroup;
                case "DetainPartnerOneTurnByGroup":
                    return SuccessCardEffectEnum.DetainPartnerOneTurnByGroup;
                case "DetainPartnerTwoTurnsByGroup":
                    return SuccessCardEffectEnum.DetainPartnerTwoTurnsByGroup;
                default:
                    // Null or any unlisted name reaches here; the Japanese text is the message and
                    // the inner exception carries UnknowEffect, so callers catching by type see
                    // ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException("不正のカード効果", new Exception("UnknowEffect"));
            }
        }
    }
}

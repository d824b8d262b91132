/*
 * Master row for one activation condition of a planning card, stored as a string plus an int
 * value, with a parser that turns the string into SuccessCardConditionEnum.
 */
using System;
using UnityEngine;

namespace Minerel.Model.Master
{
    /// <summary>
    /// サクセス企画カードの発動条件マスタモデル
    /// </summary>
    [Serializable]
    public class SuccessPlanningCardCondition : IMasterRecordKey
    {
        public int id;
        
        /// <summary>
        /// サクセス企画カードのID
        /// </summary>
        public int planningCardId;
        
        /// <summary>
        /// 発動条件
        /// ・"BatchLowerCount":デッキ内のバッチカード枚数の下限
        /// ・"BatchPlayGroup":指定するグループのバッチカードが存在する
        /// ・"BatchUpperCount":デッキ内のバッチカード枚数の上限
        /// ・"PartnerCountLowerLimit":参加相棒キャラクター数の下限
        /// ・"PartnerCountUpperLimit":参加相棒キャラクター数の上限
        /// ・"PartnerGroupExist":指定したグループの相棒キャラクターが参加している
        /// ・"DeckCountLowerLimit":デッキ枚数の下限
        /// ・"DeckCountUpperLimit":デッキ枚数の上限
        /// ・"RemainTurnLowerLimit":最終ターン～進行ターンの下限の間（英寿との最終試合戦含む）
        /// ・"RemainTurnUpperLimit":最終ターン～進行ターンの上限の間 （ EX: 2は残り１、2ターンの時発動する）
        /// </summary>
        public string condition;
        
        /// <summary>
        /// 発動条件の値
        /// </summary>
        public int value;


        public int RecordKey => this.id;

        /// <summary>
        /// Parses on every read, so an unknown or null condition string throws when this property
        /// is accessed, not when the row is loaded.
        /// </summary>
        public SuccessCardConditionEnum Condition => StringToCondition(condition);

        /// <summary>
        /// Maps each of the ten listed names, matched exactly and case-sensitively, to the enum
        /// member of the same name; for example "DeckCountLowerLimit" gives DeckCountLowerLimit,
        /// while "deckCountLowerLimit" falls through to default.
        /// </summary>
        public static SuccessCardConditionEnum StringToCondition(string value)
        {
            switch (value)
            {
                case "BatchLowerCount":
                    return SuccessCardConditionEnum.BatchLowerCount;
                case "BatchPlayGroup":
                    return SuccessCardConditionEnum.BatchPlayGroup;
                case "BatchUpperCount":
                    return SuccessCardConditionEnum.BatchUpperCount;
                case "PartnerCountLowerLimit":
                    return SuccessCardConditionEnum.PartnerCountLowerLimit;
                case "PartnerCountUpperLimit":
                    return SuccessCardConditionEnum.PartnerCountUpperLimit;
                case "PartnerGroupExist":
                    return SuccessCardConditionEnum.PartnerGroupExist;
                case "DeckCountLowerLimit":
                    return SuccessCardConditionEnum.DeckCountLowerLimit;
                case "DeckCountUpperLimit":
                    return SuccessCardConditionEnum.DeckCountUpperLimit;
                case "RemainTurnLowerLimit":
                    return SuccessCardConditionEnum.RemainTurnLowerLimit;
                case "RemainTurnUpperLimit":
                    return SuccessCardConditionEnum.RemainTurnUpperLimit;
                default:
                    // Null and any other input land here; this overload takes a message and an
                    // inner exception, so the Japanese text becomes the message and the inner
                    // exception carries UnknowCondition.
                    throw new ArgumentOutOfRangeException("不正の発動条件", new Exception("UnknowCondition"));
            }
        }
    }
}

using System;
using Minerel.SuccessCardGame;
using UnityEngine;

namespace Minerel.Model.Master
{
    /// <summary>
    /// サクセスの試合ボーナスマスタモデル
    /// </summary>
    [Serializable]
    public class SuccessMatchBonus : IMasterRecordKey
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id;
        
        /// <summary>
        /// ボーナスの割り当てグループ番号
        /// </summary>
        public int bonusGroup;
        
        /// <summary>
        /// アピール種別（1~3）
        /// </summary>
        public int element;
        
        /// <summary>
        /// 条件付き親密度上昇量
        /// </summary>
        public int conditionBonus;
        
        /// <summary>
        /// ボンドの証Power
        /// </summary>
        public int requireBondsEvidencePower;
        /// <summary>
        /// ボンドの証Speed
        /// </summary>
        public int requireBondsEvidenceSpeed;
        /// <summary>
        /// ボンドの証テクニック
        /// </summary>
        public int requireBondsEvidenceTechnique;


        /// <summary>
        /// Keyed by id. Several rows can share a bonusGroup, which SuccessMatch.bonusGroup refers
        /// to.
        /// </summary>
        public int RecordKey => this.id;

        /// <summary>
        /// Bundles the three requirement fields into a new object on each call. The argument order
        /// is power, speed, technique.
        /// </summary>
        public SuccessBondsEvidence GetRequireEvidence()
        {
            // The order must match the SuccessBondsEvidence constructor. Swapping speed and
            // technique would silently mix up the requirements.
            return new SuccessBondsEvidence(
                requireBondsEvidencePower,
                requireBondsEvidenceSpeed,
                requireBondsEvidenceTechnique);
        }
    }
}

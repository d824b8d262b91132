using System;
using Minerel.Manager;
using UnityEngine;

namespace Minerel.Model.Master
{
    /// <summary>
    /// サクセスのポイント交換マスタモデル
    /// </summary>
    [Serializable]
    public class SuccessPointExchange : IMasterRecordKey
    {
        /// <summary>
        /// The record id. storyId scopes the row to one story.
        /// </summary>
        public int id;
        
        /// <summary>
        /// サクセスID
        /// </summary>
        public int storyId;
        
        /// <summary>
        /// スキルマスタID
        /// </summary>
        public int skillId;
        
        /// <summary>
        /// 推奨スキルかどうか
        /// </summary>
        public bool recommended;
        
        /// <summary>
        /// 固定スキルかどうか
        /// </summary>
        public bool locked;
        
        /// <summary>
        /// 必要ポイント（パワー）
        /// </summary>
        public int requirePointPower;
        
        /// <summary>
        /// 必要ポイント（テクニック）
        /// </summary>
        public int requirePointTechnique;
        
        /// <summary>
        /// 必要ポイント（スピード）
        /// </summary>
        public int requirePointSpeed;
        
        /// <summary>
        /// 必要ボンドの証（パワー）
        /// </summary>
        public int requireBondsEvidencePower;
        
        /// <summary>
        /// 必要ボンドの証（テクニック）
        /// </summary>
        public int requireBondsEvidenceTechnique;
        
        /// <summary>
        /// 必要ボンドの証（スピード）
        /// </summary>
        public int requireBondsEvidenceSpeed;

        /// <summary>
        /// Keyed by id. The requirement fields are grouped power, technique, speed, which differs
        /// from the argument order in SuccessMatchBonus.GetRequireEvidence.
        /// </summary>
        public int RecordKey => this.id;
    }
}

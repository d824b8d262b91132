using System;
using Minerel.Manager;
using UnityEngine;

namespace Minerel.Model.Master
{
    /// <summary>
    /// サクセスのポイントグレードマスタモデル
    /// </summary>
    [Serializable]
    public class SuccessPointGrade : IMasterRecordKey
    {       
        /// <summary>
        /// ID
        /// </summary>
        public int id;
        
        /// <summary>
        /// サクセスID
        /// </summary>
        public int storyId;
        
        /// <summary>
        /// グレード
        /// </summary>
        public int grade;
        
        /// <summary>
        /// 該当グレードとなる最低スキルスコア
        /// </summary>
        public int minimumTotalScore;
        
        /// <summary>
        /// 該当グレード達成時の部室の金額上昇量
        /// </summary>
        public int clubBudgetBonusPercentage;
        
        /// <summary>
        /// Keyed by id. The grade for a total score is the highest row whose minimumTotalScore it
        /// reaches.
        /// </summary>
        public int RecordKey => this.id;
    }
}

using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// チームスキルのグレードスコアマスタモデル
    /// </summary>
    [Serializable]
    public class TeamGradeScore : IMasterRecordKey
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id;
        
        /// <summary>
        /// グレード
        /// </summary>
        public int teamGrade;
        
        /// <summary>
        /// 最低スキルスコア
        /// </summary>
        public int minimumGradeScore;

        /// <summary>
        /// Keyed by id. A team's grade is found by comparing its score against minimumGradeScore.
        /// </summary>
        public int RecordKey => this.id;
    }
}

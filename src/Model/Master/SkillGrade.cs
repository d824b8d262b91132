using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// スキルツリーのグレードマスタモデル
    /// </summary>
    [Serializable]
    public class SkillGrade : IMasterRecordKey
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id;

        /// <summary>
        /// グレード
        /// </summary>
        public int grade;

        /// <summary>
        /// 該当グレードとなる最低スキルスコア
        /// </summary>
        public int minimumScore;

        /// <summary>
        /// Parameterless constructor for deserialization. The grade for a score is the highest row
        /// whose minimumScore the score reaches.
        /// </summary>
        public SkillGrade()
        {
        }

        /// <summary>
        /// マスタ・リポジトリが使用するIDを取得する
        /// </summary>
        public int RecordKey => this.id;
    }
}

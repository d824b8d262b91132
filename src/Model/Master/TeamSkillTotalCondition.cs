/*
 * Serializable row keyed by id that links a total-type team skill condition through conditionId.
 */
namespace Minerel.Model.Master
{
    /// <summary>
    /// 合計評価
    /// </summary>
    [System.Serializable]
    public class TeamSkillTotalCondition : IMasterRecordKey
    {
        /// <summary>
        /// Stores no threshold of its own, only id and the conditionId link.
        /// </summary>
        public int id;

        /// <summary>
        /// チームスキル発動条件テーブルのリレーション
        /// </summary>
        public int conditionId;

        public TeamSkillTotalCondition()
        {
        }
        
        /// <summary>
        /// マスタ・リポジトリが使用するIDを取得する
        /// </summary>
        public int RecordKey => this.id;
    }
}

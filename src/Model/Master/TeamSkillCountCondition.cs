using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// カウント条件タイプ
    /// </summary>
    [Serializable]
    public class TeamSkillCountCondition : IMasterRecordKey
    {
        
        /// <summary>
        /// The record id. conditionId links this row to TeamSkillCondition.id.
        /// </summary>
        public int id;

        /// <summary>
        /// チームスキル発動条件テーブルのリレーション
        /// </summary>
        public int conditionId;

        /// <summary>
        /// チームスキル発動側対象を除く条件相手数
        /// </summary>
        public int count;

        /// <summary>
        /// チームスキル発動条件の条件相手
        /// </summary>
        public int countFor;

        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public TeamSkillCountCondition()
        {
        }

        /// <summary>
        /// マスタ・リポジトリが使用するIDを取得する
        /// </summary>
        public int RecordKey => this.id;
    }
}

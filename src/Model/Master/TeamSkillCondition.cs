


namespace Minerel.Model.Master
{
    /// <summary>
    /// チームスキル発動条件
    /// </summary>
    [System.Serializable]
    public class TeamSkillCondition : IMasterRecordKey
    {
        /// <summary>
        /// チームスキル発動条件ID
        /// </summary>
        public int id;

        /// <summary>
        /// チームスキル発動条件の種類
        /// </summary>
        public string conditionType;

        /// <summary>
        /// チームスキル発動条件の値1
        /// </summary>
        public int conditionValue1;

        /// <summary>
        /// チームスキル発動条件の値2
        /// </summary>
        public int conditionValue2;

        /// <summary>
        /// チームスキル発動条件の値3
        /// </summary>
        public int conditionValue3;

        /// <summary>
        /// チームスキル発動条件の値4
        /// </summary>
        public int conditionValue4;

        /// <summary>
        /// チームスキル発動条件の値5
        /// </summary>
        public int conditionValue5;

        /// <summary>
        /// Parameterless constructor for deserialization. The values are interpreted by
        /// conditionType.
        /// </summary>
        public TeamSkillCondition()
        {
        }

        /// <summary>
        /// マスタ・リポジトリが使用するIDを取得する
        /// </summary>
        public int RecordKey => this.id;
    }
}

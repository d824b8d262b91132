



namespace Minerel.Model.Master
{
    /// <summary>
    /// スキル発動条件のマスタモデル
    /// </summary>
    [System.Serializable]
    public class SkillCondition : IMasterRecordKey
    {
        /// <summary>
        /// スキル発動条件ID
        /// </summary>
        public int id;

        /// <summary>
        /// スキル発動条件の種類
        /// </summary>
        public string conditionType;

        /// <summary>
        /// スキル発動条件の値1
        /// </summary>
        public int conditionValue1;

        /// <summary>
        /// スキル発動条件の値2
        /// </summary>
        public int conditionValue2;

        /// <summary>
        /// スキル発動条件の値3
        /// </summary>
        public int conditionValue3;

        /// <summary>
        /// スキル発動条件の値4
        /// </summary>
        public int conditionValue4;

        /// <summary>
        /// スキル発動条件の値5
        /// </summary>
        public int conditionValue5;

        /// <summary>
        /// Parameterless constructor for deserialization. The five values are read according to
        /// conditionType.
        /// </summary>
        public SkillCondition()
        {
        }

        /// <summary>
        /// マスタ・リポジトリが使用するIDを取得する
        /// </summary>
        public int RecordKey => this.id;
    }
}

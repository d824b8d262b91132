

namespace Minerel.Model.Master
{
    /// <summary>
    /// チームスキルの効果マスタモデル
    /// </summary>
    [System.Serializable]
    public class TeamSkillEffect : IMasterRecordKey
    {
        /// <summary>
        /// チームスキル効果のID
        /// </summary>
        public int id;

        /// <summary>
        /// チームスキルID
        /// </summary>
        public int teamSkillId;

        /// <summary>
        /// effect依存パラメータの説明は、パラメータタイプとパラメータ値を組みにして、Mapの形で与えられます
        /// 例：effecType:player_status_velocity, effectValue: 3
        /// 各Mapには、複数の組み（パラメータタイプ、パラメータ値）が存在します
        /// 例：(player_status_velocity, 3), (player_status_batting_average, 10)
        /// パラメータ値には、Int形で与えられます
        /// 
        /// １つ目のタイプ
        /// </summary>
        public string effectType1;

        /// <summary>
        /// １つ目の値
        /// </summary>
        public int effectValue1;

        /// <summary>
        /// ２つ目のタイプ
        /// </summary>
        public string effectType2;

        /// <summary>
        /// ２つ目の値
        /// </summary>
        public int effectValue2;

        /// <summary>
        /// ３つ目のタイプ
        /// </summary>
        public string effectType3;

        /// <summary>
        /// ３つ目の値
        /// </summary>
        public int effectValue3;

        /// <summary>
        /// Parameterless constructor for deserialization. A team skill can have several effect
        /// rows, linked through teamSkillId.
        /// </summary>
        public TeamSkillEffect()
        {
        }

        /// <summary>
        /// マスタ・リポジトリが使用するIDを取得する
        /// </summary>
        public int RecordKey => this.id;
    }
}

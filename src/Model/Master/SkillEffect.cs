

namespace Minerel.Model.Master
{
    /// <summary>
    /// スキル効果のマスタモデル
    /// </summary>
    [System.Serializable]
    public class SkillEffect : IMasterRecordKey
    {
        /// <summary>
        /// スキル効果のID
        /// </summary>
        public int id;

        /// <summary>
        /// スキルの発動条件条件ID
        /// </summary>
        public int trigger;

        /// <summary>
        /// パーセント値を上げるかどうか
        /// </summary>
        public bool passive;

        /// <summary>
        /// 効果を発動させる回数
        /// </summary>
        public int numberOfEffectTimes;

        /// <summary>
        /// 効果の対象側
        /// </summary>
        public int effectSide;

        /// <summary>
        /// スキル効果の適応対象
        /// </summary>
        public int effectTo;

        /// <summary>
        /// 効果の発動確率（0～100）
        /// </summary>
        public int probability;

        /// <summary>
        /// スキル発動条件ID1
        /// </summary>
        public int condition1;

        /// <summary>
        /// スキル発動条件ID2
        /// </summary>
        public int condition2;

        /// <summary>
        /// スキル発動条件ID3
        /// </summary>
        public int condition3;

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
        /// Parameterless constructor for deserialization. Up to three type/value pairs are stored
        /// as separate flat fields instead of a map.
        /// </summary>
        public SkillEffect()
        {
        }

        /// <summary>
        /// マスタ・リポジトリが使用するIDを取得する
        /// </summary>
        public int RecordKey => this.id;
    }
}

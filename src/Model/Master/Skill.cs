using UnityEngine;
using UnityEngine.SocialPlatforms;


namespace Minerel.Model.Master
{
    /// <summary>
    /// スキルのマスタモデル
    /// </summary>
    [System.Serializable]
    public class Skill : IMasterRecordKey
    {
        /// <summary>
        /// スキルID
        /// </summary>
        public int id;

        /// <summary>
        /// スキルのタイトル
        /// </summary>
        public string title;

        /// <summary>
        /// スキル説明
        /// </summary>
        public string description;

        /// <summary>
        /// スキルツリーのID (ゲーム中ではskillCompositionTypeがskill_treeであることが必須)
        /// </summary>
        public int skillTreeId;

        /// <summary>
        /// スキルのレベル
        /// </summary>
        public int level;

        /// <summary>
        /// スキルレベルのポイント
        /// </summary>
        public int gradePoint;

        /// <summary>
        /// スキルエフェクトのID
        /// </summary>
        public int skillEffectId;

        /// <summary>
        /// 発動判定スキップフラグ (ゲーム中ではfalseになること)
        /// </summary>
        public bool isWorry;

        /// <summary>
        /// 経験値素材のレベルが小の必要量
        /// </summary>
        public int requireSmall;

        /// <summary>
        /// 経験値素材のレベルが中の必要量
        /// </summary>
        public int requireMedium;

        /// <summary>
        /// 経験値素材のレベルが大の必要量
        /// </summary>
        public int requireLarge;

        /// <summary>
        /// アクティブスキルの発動経験値素材の必要量
        /// </summary>
        public int requireStar;

        /// <summary>
        /// スキルのレベルが上がった時のエピソードID
        /// </summary>
        public int onLevelUpEpisodeId;

        /// <summary>
        /// スキルのレア度
        /// </summary>
        public int rarity;

        /// <summary>
        /// Parameterless constructor, so serializers can create the record and fill its public
        /// fields.
        /// </summary>
        public Skill()
        {
        }

        /// <summary>
        /// マスタ・リポジトリが使用するIDを取得する
        /// </summary>
        public int RecordKey => this.id;
    }
}

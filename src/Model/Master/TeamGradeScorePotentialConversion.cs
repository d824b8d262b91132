using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// チームグレードスコアの潜在能力変換マスタモデル
    /// </summary>
    [Serializable]
    public class TeamGradeScorePotentialConversion : IMasterRecordKey
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id;
        
        /// <summary>
        /// 投手かどうか
        /// </summary>
        public bool isPitcher;

        /// <summary>
        /// チームスキルのグレード値
        /// </summary>
        public int rank;
        
        /// <summary>
        /// 闘志のスキルスコア
        /// </summary>
        public int willpower;

        /// <summary>
        /// 体力のスキルスコア
        /// </summary>
        public int durability;

        /// <summary>
        /// 強運のスキルスコア
        /// </summary>
        public int lucky;

        /// <summary>
        /// 器用さのスキルスコア
        /// </summary>
        public int intelligence;

        /// <summary>
        /// 送球のスキルスコア
        /// </summary>
        public int throwing;
        
        /// <summary>
        /// 走塁のスキルスコア
        /// </summary>
        public int baseRunning;
        
        /// <summary>
        /// 盗塁のスキルスコア
        /// </summary>
        public int baseStealing;

        /// <summary>
        /// 統率力のスキルスコア
        /// </summary>
        public int leadership;

        /// <summary>
        /// 回復力のスキルスコア
        /// </summary>
        public int resiliency;

        /// <summary>
        /// バント短所軽減のスキルスコア
        /// </summary>
        public int stretch;

        /// <summary>
        /// バント長所強化のスキルスコア
        /// </summary>
        public int sharpness;

        /// <summary>
        /// スロー得意球のスキルスコア
        /// </summary>
        public int quick;

        /// <summary>
        /// Keyed by id. Each rank and isPitcher pair gives per-skill score values, so pitchers and
        /// fielders have separate rows for the same rank.
        /// </summary>
        public int RecordKey => this.id;
    }
}

using System.Collections.Generic;

namespace Minerel.Model
{
    /// <summary>
    /// ランキングでのプレイヤーの状況
    /// </summary>
    public class UserRanking : PlayerModel
    {
        public uint rankingId;

        /// <summary>
        /// 順位。0 以下は圏外
        /// </summary>
        public int ranked;
        public int totalScore;

        /// <summary>
        /// ハイスコアの記録 (高い順)
        /// </summary>
        public List<int> highScoreRecords = new List<int>();

        /// <summary>
        /// ランキング集計確定フラグ
        /// </summary>
        public bool isAggregated;
        public int remainFreeTickets;
        public int remainTickets;

        /// <summary>
        /// 今日の残り挑戦回数
        /// </summary>
        public int remainChallengeAmount;
    }
}

/*
 * Carries a reward breakdown: the points held before adding, the card score to add, and the
 * treasure box and bonds evidence amounts.
 */
using Minerel.SuccessCardGame;
using Minerel.Success.Data;

namespace Minerel.Charageki
{
    public class SuccessRewardData
    {
        /// <summary>
        /// Copies the card score, treasure box and bonds evidence from the given score;
        /// CurrentPoints still starts at zero and must be set separately.
        /// </summary>
        public SuccessRewardData(SuccessScore successScore)
        {
            CurrentPoints = SuccessCardScore.Zero;
            RewardPoints = successScore.CardScore;
            TreasureBoxAmount = successScore.TreasureBox;
            BondsEvidenceAmount = successScore.BondsEvidence;
        }

        public SuccessRewardData()
        {
            // Every amount starts at its Zero value.
            CurrentPoints = SuccessCardScore.Zero;
            RewardPoints = SuccessCardScore.Zero;
            TreasureBoxAmount = SuccessTreasureBox.Zero;
            BondsEvidenceAmount = SuccessBondsEvidence.Zero;
        }

        /// <summary>
        /// 加算前の所持ポイント
        /// </summary>
        public SuccessCardScore CurrentPoints { get; set; }

        /// <summary>
        /// 報酬ポイント
        /// </summary>
        public SuccessCardScore RewardPoints { get; set; }

        /// <summary>
        /// 当初埋め込みされた値なんだけど現状使ってないよ
        /// </summary>
        public SuccessTreasureBox TreasureBoxAmount { get; set; }

        /// <summary>
        /// 当初埋め込みされた値なんだけど現状使ってないよ
        /// </summary>
        public SuccessBondsEvidence BondsEvidenceAmount { get; set; }
    }
}

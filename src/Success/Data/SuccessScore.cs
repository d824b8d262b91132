/*
 * Holds the three reward totals of a run (card score, bonds evidence and treasure box) and builds
 * them either from given values or by looking up each episode's reward rows in master data and
 * summing them with the types' + operators.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Model.Master;
using Minerel.SuccessCardGame;

namespace Minerel.Success.Data
{
	public struct SuccessScore
	{
		public SuccessScore(SuccessCardScore score, SuccessBondsEvidence bondsEvidence, SuccessTreasureBox treasureBox)
		{
			CardScore = score;
			BondsEvidence = bondsEvidence;
			TreasureBox = treasureBox;
		}

		/// <summary>
		/// Each total starts from its Zero value, so an episode with no reward rows yields all-zero
		/// totals; rows are folded in the order the lookup returns them.
		/// </summary>
		public SuccessScore( int episodeId )
		{
			var rewardList = Minerel.Manager.Master.EpisodeReward.FindAllByEpisodeId( episodeId );
			CardScore = rewardList.Aggregate( SuccessCardScore.Zero, ( current, reward ) => current + reward.CardScoreReward );
			BondsEvidence = rewardList.Aggregate( SuccessBondsEvidence.Zero, ( current, reward ) => current + reward.BondsEvidence );
			TreasureBox = rewardList.Aggregate( SuccessTreasureBox.Zero, ( current, reward ) => current + reward.TreasureBox );
		}

        /// <summary>
        /// Rows for every id are gathered first and then summed, so an id listed twice adds its
        /// rewards twice, and an empty sequence gives zero totals.
        /// </summary>
        public SuccessScore( IEnumerable<int> episodeIds )
        {
            var rewardList = new List<EpisodeReward>();
            foreach ( int episodeId in episodeIds )
            {
                rewardList.AddRange( Minerel.Manager.Master.EpisodeReward.FindAllByEpisodeId( episodeId ) );
            }
            CardScore = rewardList.Aggregate( SuccessCardScore.Zero, ( current, reward ) => current + reward.CardScoreReward );
            BondsEvidence = rewardList.Aggregate( SuccessBondsEvidence.Zero, ( current, reward ) => current + reward.BondsEvidence );
            TreasureBox = rewardList.Aggregate( SuccessTreasureBox.Zero, ( current, reward ) => current + reward.TreasureBox );
        }

		public SuccessCardScore CardScore { get; set; }
		public SuccessBondsEvidence BondsEvidence { get; set; }
		public SuccessTreasureBox TreasureBox { get; set; }
	}
}

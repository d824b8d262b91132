/*
 * Serializable master row for one episode reward. Its properties turn the row into a card score, a
 * bonds evidence value or a one-item treasure box, depending on rewardCategory.
 */
using System;
using Minerel.Model.Enum;

namespace Minerel.Model.Master
{
	[Serializable]
	public class EpisodeReward : IMasterRecordKey
	{
		public int id;
		public int episodeId;
		public string rewardCategory;
		public int rewardId;
		public int amount;
		public int treasureRank;


		public int RecordKey { get { return this.id; } }

		public SuccessCardGame.SuccessCardScore CardScoreReward
		{
			get
			{
				var result = new SuccessCardGame.SuccessCardScore();
				// Only the three point categories add amount to a stat. For example, SpeedPoint
				// with amount 20 raises Speed by 20 on a fresh score. Any other category returns
				// SuccessCardScore.Zero.
				switch (this.rewardCategory.ToRewardCategory())
				{
				case Model.Enum.EpisodeRewardCategory.PowerPoint:
					result.Power += this.amount;
					break;
				case Model.Enum.EpisodeRewardCategory.SpeedPoint:
					result.Speed += this.amount;
					break;
				case Model.Enum.EpisodeRewardCategory.TechniquePoint:
					result.Technique += this.amount;
					break;
				default:
					result = SuccessCardGame.SuccessCardScore.Zero;
					break;
				}

				return result;
			}
		}

		public SuccessCardGame.SuccessBondsEvidence BondsEvidence
		{
			get
			{
				var result = new SuccessCardGame.SuccessBondsEvidence();
				// This follows the same pattern as CardScoreReward, but for the three bonds
				// evidence categories. The point categories, and any other category, give
				// SuccessBondsEvidence.Zero.
				switch (this.rewardCategory.ToRewardCategory())
				{
				case Model.Enum.EpisodeRewardCategory.PowerBondsEvidence:
					result.Power += this.amount;
					break;
				case Model.Enum.EpisodeRewardCategory.SpeedBondsEvidence:
					result.Speed += this.amount;
					break;
				case Model.Enum.EpisodeRewardCategory.TechniqueBondsEvidence:
					result.Technique += this.amount;
					break;
				default:
					result = SuccessCardGame.SuccessBondsEvidence.Zero;
					break;
				}

				return result;
			}
		}

		public SuccessCardGame.SuccessTreasureBox TreasureBox
		{
			get
			{
				// Each read builds a new box from a one-element array that holds this reward.
				return new SuccessCardGame.SuccessTreasureBox(new EpisodeReward[] { this });
			}
		}
	}
}

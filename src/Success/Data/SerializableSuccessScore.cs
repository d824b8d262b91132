/*
 * Flattens a SuccessScore into plain int fields and an array of reward IDs so it can be stored,
 * and rebuilds an equivalent score from them.
 */
using System.Linq;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;
using Minerel.SuccessCardGame;

namespace Minerel.Success.Data {

	public class SerializableSuccessScore {
		// カードスコア
		public int scorePower;
		public int scoreSpeed;
		public int scoreTechnique;

		// 絆エビデンス
		public int bondsPower;
		public int bondsSpeed;
		public int bondsTechnique;

		// 報酬（ID）
		public int[] rewardIds;

		public SerializableSuccessScore() {
			// An empty array rather than null lets GetScore build an empty treasure box from a
			// fresh instance instead of failing in Select.
			this.rewardIds = new int[0];
		}

		public SerializableSuccessScore(SuccessScore score) {
			this.scorePower = score.CardScore.Power;
			this.scoreSpeed = score.CardScore.Speed;
			this.scoreTechnique = score.CardScore.Technique;
			this.bondsPower = score.BondsEvidence.Power;
			this.bondsSpeed = score.BondsEvidence.Speed;
			this.bondsTechnique = score.BondsEvidence.Technique;
			this.rewardIds = score.TreasureBox.RewardIds.ToArray();
		}

		public SuccessScore GetScore() {
			// Rewards are stored only as IDs and are looked up again in the EpisodeReward master
			// on every call.
			EpisodeReward[] rewards = rewardIds.Select(id => Master.EpisodeReward.Get(id)).ToArray();
			return new SuccessScore {
				CardScore = new SuccessCardScore {
					Power = this.scorePower,
					Speed = this.scoreSpeed,
					Technique = this.scoreTechnique
				},
				BondsEvidence = new SuccessBondsEvidence {
					Power = this.bondsPower,
					Speed = this.bondsSpeed,
					Technique = this.bondsTechnique
				},
				TreasureBox = new SuccessTreasureBox(rewards)
			};
		}
	}
}

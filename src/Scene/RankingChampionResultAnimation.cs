/*
 * Shows the champion result screen: the top three schools by score, plus the player's own name,
 * total score and rank, while an animator plays. StartAnimation must be called first. It hides the
 * main camera, routes the skip and receive buttons to animator triggers, and checks the animator's
 * base layer every frame. When the base layer enters the Finish state, the camera comes back, the
 * caller's finish action runs and this object deactivates itself. With no record or an empty top
 * list, the object is deactivated at once and the finish action is never called.
 */
using UnityEngine;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Manager;
using System.Linq;
using UniRx;
using UniRx.Triggers;

namespace Minerel.Scene
{
	public class RankingChampionResultAnimation : MonoBehaviour
	{
		[SerializeField]
		[NotNull]
		private Animator animator;
		[SerializeField]
		[NotNull]
		private UnityEngine.UI.Button fullScreenButton;
		[SerializeField]
		[NotNull]
		private UnityEngine.UI.Button recievButton;

		[SerializeField]
		[NotNull]
		private UnityEngine.UI.Text firstName;
		[SerializeField]
		[NotNull]
		private UnityEngine.UI.Text firstScore;
		[SerializeField]
		[NotNull]
		private UnityEngine.UI.Text secondName;
		[SerializeField]
		[NotNull]
		private UnityEngine.UI.Text secondScore;
		[SerializeField]
		[NotNull]
		private UnityEngine.UI.Text thirdName;
		[SerializeField]
		[NotNull]
		private UnityEngine.UI.Text thirdScore;

		[SerializeField]
		[NotNull]
		private UnityEngine.UI.Text myName;
		[SerializeField]
		[NotNull]
		private UnityEngine.UI.Text myScore;
		[SerializeField]
		[NotNull]
		private UnityEngine.UI.Text myRank;

		[NotNull]
		private Camera mainCamera;

		/// <summary>
		/// Compared against fullPathHash, so the string must carry the layer prefix and not only
		/// the state name.
		/// </summary>
		private static readonly int hashFinish = Animator.StringToHash("Base Layer.Finish");

		public void StartAnimation(UserRanking rankingData, RankingRecord rankingRecord, System.Action finishAction)
		{
			this.mainCamera = Camera.main;
			SerializeFieldTest.NotNullTest(this);
			// This exit comes before the camera is hidden, so the main camera stays on here.
			if (rankingRecord == null || rankingRecord.topRanking.Length <= 0) {
				gameObject.SetActive (false);
				return;
			}

			this.mainCamera.gameObject.SetActive (false);

			if (this.animator != null) {
				this.fullScreenButton.OnOneClick (() => {
					this.PushFullScreenButton();
				});
				this.recievButton.OnOneClick (() => {
					this.PushRecievButton();
				});
				// Polls from Update, so polling stops once this object is deactivated at the end
				// of the sequence.
				this.UpdateAsObservable()
					.Select(_ => this.animator.GetCurrentAnimatorStateInfo(0))
					.Where(a => a.fullPathHash == hashFinish)
					.DistinctUntilChanged()
					.Subscribe(_ => {
						this.mainCamera.gameObject.SetActive (true);
						finishAction();
						gameObject.SetActive (false);
					});
			}

			try {
				this.myName.text = Player.User.Get.user.FullSchoolName;
				// The displayed score is the sum of all high score records, not a single best
				// score.
				this.myScore.text = rankingData.highScoreRecords.Sum().ToString() + Localize.I.Get("RankingScoreUnit");
				this.myRank.text = Localize.I.Format("PlayerLeagueRankFormat", rankingData.ranked);
		
				// LINQ sorts are stable, so the first sort puts the player's own entry ahead and
				// it stays ahead among equal scores; for example, another school at 100 and the
				// player at 100 show the player first.
				Model.RankingRecord.Ranking[] rankings = rankingRecord.topRanking.OrderBy((Model.RankingRecord.Ranking r) => 
					r.userId == Player.User.Get.user.id ? 0 : 1).OrderByDescending((Model.RankingRecord.Ranking r) => 
						r.rankingScore).ToArray();
				// Fewer than three entries throw at the first missing index; the catch logs it and
				// the remaining labels keep their earlier text.
				this.firstName.text = rankings[0].schoolName + SharedConstants.I.schoolSuffixes[rankings[0].schoolSuffix];
				this.firstScore.text = rankings[0].rankingScore.ToString() + Localize.I.Get("RankingScoreUnit");
				this.secondName.text = rankings[1].schoolName + SharedConstants.I.schoolSuffixes[rankings[1].schoolSuffix];
				this.secondScore.text = rankings[1].rankingScore.ToString() + Localize.I.Get("RankingScoreUnit");
				this.thirdName.text = rankings[2].schoolName + SharedConstants.I.schoolSuffixes[rankings[2].schoolSuffix];
				this.thirdScore.text = rankings[2].rankingScore.ToString() + Localize.I.Get("RankingScoreUnit");
			} catch (System.Exception e) {
				Debug.LogException (e);
			}
		}

		public void PushFullScreenButton()
		{
			// Triggers fire only while the matching button is visible in the hierarchy, so clicks
			// from hidden buttons do nothing.
			if (this.fullScreenButton.gameObject.activeInHierarchy)
			{
				this.animator.SetTrigger("Skip");
			}
		}

		public void PushRecievButton()
		{
			if (this.recievButton.gameObject.activeInHierarchy)
			{
				this.animator.SetTrigger ("RecieveReward");
			}
		}
	}
}

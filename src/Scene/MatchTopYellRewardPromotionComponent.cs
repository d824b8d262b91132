/*
 * Fills a match top panel with the user's yell count and one of three promotion views, all decided
 * once in Awake. ShowPromotion picks the wait view when there is no rank config or its
 * promotionBattleId is 0, the challenge view when a promotion is occurring, and otherwise the
 * point view with the remaining yell. The wait and point views also show the next point reward's
 * distance and icon. Each view ends in ShowPromotionProgress, which animates the bar from the yell
 * stored on the last visit and then stores the current yell for the next one. Reward lookups use
 * CinderellaMatchPointReward rows for the user's youthRank.
 */
using System;
using System.Linq;
using Minerel.GUI;
using Minerel.Match;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
	public class MatchTopYellRewardPromotionComponent : MonoBehaviour
	{
		[SerializeField] private Text textUserYell;

		[SerializeField] private GameObject objectPromotionPoint;
		[SerializeField] private Text textNextForPromotion;
		[SerializeField] private Text textNextForRewardTitle;
		[SerializeField] private Text textNextForRewardPoint;
		[SerializeField] private Text textChallengeTitle;
        [SerializeField] private Text textChallengePoint;
        [SerializeField] private Text textWaitTitle;
        [SerializeField] private Text textWaitPoint;

        [SerializeField] private GameObject objectPromotionChallenge;
		[SerializeField] private GameObject objectPromotionWait;
		[SerializeField] private ProgressBar progressbarPromotion;

		[SerializeField] private GameObject objectGiftableIcon;
		[SerializeField] private Image objectStoryIconImage;
		[SerializeField] private GameObject objectStoryIcon;
		
		[SerializeField] private MatchTopYellGuage matchTopYellGuage;
		[SerializeField] private Image imagePromotionIcon;

		private void Awake()
		{
			ShowYell();
			ShowPromotion();
		}

		private void ShowYell()
        {
			if (this.textUserYell != null)
			{
				this.textUserYell.text = Player.User.Get.user.yell.ToString();
			}
		}

		/// <summary>
		/// 昇格仕様を変更する
		/// </summary>
		private void ShowPromotion()
		{
			var youthRankConfig = MatchCommon.GetCurrentYouthRankConfig(Player.User.Get.user);
			// A battle id of 0 is treated the same as a missing config: no promotion battle is
			// available.
			if (youthRankConfig == null || youthRankConfig.promotionBattleId == 0)
            {
				ShowPromotionWait();
				ShowRewardFor();
				ShowRewardIcon();
				return;
			}

			// 昇格バトルに勝利していた場合
			if (MatchCommon.IsPromotionOccurring(Player.User.Get.user, youthRankConfig))
			{
				ShowPromotionChallenge();
			}
			else
			{
					ShowPromotionPoint();
					ShowRewardFor();
					ShowRewardIcon();
			}


		}

		/// <summary>
		/// Each view method does nothing unless all of these are assigned. progressbarPromotion,
		/// objectGiftableIcon and objectStoryIcon are not part of this check.
		/// </summary>
		private bool ExistPromotionObjects()
		{
			return this.textNextForPromotion != null
			 && this.textNextForRewardTitle != null
			 && this.textNextForRewardPoint != null
			 && this.textChallengeTitle != null
			 && this.textChallengePoint != null
			 && this.textWaitTitle != null
			 && this.textWaitPoint != null
			 && this.objectPromotionPoint != null
			 && this.objectPromotionChallenge != null
			 && this.objectPromotionWait != null
			 && this.imagePromotionIcon != null;
		}
		
		private void ShowPromotionPoint()
		{
			if (ExistPromotionObjects() == true)
			{
				this.objectPromotionPoint.SetActive(true);
				this.objectPromotionChallenge.SetActive(false);
				this.objectPromotionWait.SetActive(false);

				var youthRankConfig = MatchCommon.GetCurrentYouthRankConfig(Player.User.Get.user);

				// 昇格条件のメッセージ
				if (youthRankConfig == null)
				{
					this.textNextForPromotion.text = string.Empty;

					progressbarPromotion.SetMaxValue(100);
					progressbarPromotion.SetCurrentValue(0);
				}
				else
				{
					// The remaining count is clamped at zero. For example, a threshold of 1000 and
					// yell of 1200 gives -200, which becomes 0 and shows the MatchTopRewardEmpty
					// text.
					var remainSumReqiuredYell = youthRankConfig.promotionBattleRequireTotalYell - Player.User.Get.user.yell;
                    if (remainSumReqiuredYell < 0)
                    {
						remainSumReqiuredYell = 0;
                    }
					
					if (remainSumReqiuredYell == 0)
					{

						this.textNextForPromotion.text = Localize.I.Get("MatchTopRewardEmpty");
					}
					else
					{
						this.textNextForPromotion.text = remainSumReqiuredYell.ToString();
					}

					ShowPromotionProgress();
				}
			}
		}

		private void ShowPromotionChallenge()
		{
			if (ExistPromotionObjects() == true)
			{
				this.textNextForRewardTitle.gameObject.SetActive(false);
				this.textNextForRewardPoint.gameObject.SetActive(false);
				this.textChallengeTitle.gameObject.SetActive(true);
                this.textChallengePoint.gameObject.SetActive(true);
                this.textWaitTitle.gameObject.SetActive(false);
                this.textWaitPoint.gameObject.SetActive(false);

                this.objectPromotionPoint.SetActive(false);
				this.objectPromotionChallenge.SetActive(true);
				this.objectPromotionWait.SetActive(false);

				ShowPromotionProgress();
			}
		}

		private void ShowPromotionWait()
		{
			if (ExistPromotionObjects() == true)
			{
                // The wait view shows the wait texts once every reward for the rank is reached,
                // and the next-reward texts otherwise.
                if(IsMaxRewardGotten())
                {
					this.textNextForRewardTitle.gameObject.SetActive(false);
					this.textNextForRewardPoint.gameObject.SetActive(false);
					this.textChallengeTitle.gameObject.SetActive(false);
					this.textChallengePoint.gameObject.SetActive(false);
					this.textWaitTitle.gameObject.SetActive(true);
					this.textWaitPoint.gameObject.SetActive(true);
				}
                else
                {
					this.textNextForRewardTitle.gameObject.SetActive(true);
					this.textNextForRewardPoint.gameObject.SetActive(true);
					this.textChallengeTitle.gameObject.SetActive(false);
					this.textChallengePoint.gameObject.SetActive(false);
					this.textWaitTitle.gameObject.SetActive(false);
					this.textWaitPoint.gameObject.SetActive(false);
				}

				this.objectPromotionPoint.SetActive(false);
				this.objectPromotionChallenge.SetActive(false);
				this.objectPromotionWait.SetActive(true);

				ShowPromotionProgress();
				this.imagePromotionIcon.gameObject.SetActive(false);
			}
		}

		private void ShowPromotionProgress()
        {
			if (this.progressbarPromotion == null)
			{
				Debug.LogError("[MatchTopYellRewardPromotionComponent.ShowPromotionPoint] progressbarPromotion is null.");
				return;
			}

			if (this.matchTopYellGuage == null)
            {
				Debug.LogError("[MatchTopYellRewardPromotionComponent.ShowPromotionPoint] matchTopYellGuage is null.");
				// Without the gauge, the bar gets the raw yell directly, and no max is set and no
				// previous yell is stored.
				this.progressbarPromotion.SetCurrentValue(Player.User.Get.user.yell);
				return;
			}

			var previous = MatchTopView.GetPreviousYell();
			var current = Player.User.Get.user.yell;
			// 昇格に必要な Yell を求める
			var youthRankConfig = MatchCommon.GetCurrentYouthRankConfig(Player.User.Get.user);

			if (youthRankConfig != null)
			{
				// current is capped so the bar never runs past the threshold. For example, a
				// threshold of 800 and yell of 950 animate up to 800, which fills the bar.
				if (current > youthRankConfig.promotionBattleRequireTotalYell)
				{
					current = youthRankConfig.promotionBattleRequireTotalYell;
				}

				// 必要な覇王宣言数を最大値に
				this.progressbarPromotion.SetMaxValue(youthRankConfig.promotionBattleRequireTotalYell);
			}

			// アニメーションを温存..
			if (this.matchTopYellGuage.Fire(previous, current) == false)
			{
				this.progressbarPromotion.SetCurrentValue(current);
			}

			// The uncapped yell is stored. For example, after storing 950 against an 800 cap, the
			// next visit's Fire(950, 800) fails and the bar is simply set full.
			MatchTopView.SetPreviousYell(Player.User.Get.user.yell);
		}

		private void ShowRewardFor()
        {
			if (this.textNextForRewardPoint != null)
			{
				// Finds the cheapest reward not yet reached. For example, with rewards at 100, 300
				// and 600 and 250 yell, it picks 300 and shows 50.
				var m = Minerel.Manager.Master.CinderellaMatchPointReward
					.Where(a => a.youthRank == Player.User.Get.user.youthRank)
					.Where(a => a.requireTotalYell > Player.User.Get.user.yell)
					.OrderBy(a => a.requireTotalYell)
					.FirstOrDefault();
				if (m != null)
				{
					this.textNextForRewardPoint.text = (m.requireTotalYell - Player.User.Get.user.yell).ToString();
				}
				else
				{
					this.textNextForRewardPoint.text = Localize.I.Get("MatchTopRewardEmpty");
				}
			}
		}

		private void ShowRewardIcon()
        {
			this.objectGiftableIcon.SetActive(false);
			this.objectStoryIcon.SetActive(false);

			// This is the same lookup as ShowRewardFor. With no reward left, both icons stay
			// hidden.
			var m = Minerel.Manager.Master.CinderellaMatchPointReward
				.Where(a => a.youthRank == Player.User.Get.user.youthRank)
				.Where(a => a.requireTotalYell > Player.User.Get.user.yell)
				.OrderBy(a => a.requireTotalYell)
				.FirstOrDefault();
			if (m != null)
			{
				var giftableType = m.giftableType;
                GiftableType outType = GiftableType.Unknown;
                object outId = null;
                GiftableTypeHelper.Parse(giftableType, out outType, out outId);
				// An Unknown parse result still shows the story icon when the type string names a
				// main or event story section; otherwise no icon is shown.
				if (outType == GiftableType.Unknown)
				{
					if (giftableType.IndexOf("MainStory::Section") >= 0 || giftableType.IndexOf("EventStory::Section") >= 0)
					{
						if(this.objectStoryIconImage != null)
						{
							this.objectStoryIconImage.sprite = IconAtlasManager.I.GetItemIcon("thumb_story_item");
							this.objectStoryIcon.SetActive(true);
						}
					}
				}
				else
				{
					this.objectGiftableIcon.SetActive(true);
					GiftableObjectIcon giftableObjectIcon = this.objectGiftableIcon.GetComponent<GiftableObjectIcon>();
					if(giftableObjectIcon != null)
					{
						giftableObjectIcon.Set(m.giftableType, m.giftableId, 0, true);
					}
				}
			}
		}

		/// <summary>
		/// Requires at least one reward row for the user's youthRank, because First throws on an
		/// empty sequence.
		/// </summary>
		private bool IsMaxRewardGotten()
        {
			int maxRewardYell = Minerel.Manager.Master.CinderellaMatchPointReward
				.Where(a => a.youthRank == Player.User.Get.user.youthRank)
				.OrderByDescending(a => a.requireTotalYell)
				.First().requireTotalYell;
			return Player.User.Get.user.yell >= maxRewardYell;
		}
	}
}

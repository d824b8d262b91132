/*
 * Shows the normal login bonus panel with today's reward, tomorrow's reward and progress toward
 * the total-login reward. Start fills the icons and texts from TempDataManager, or marks the view
 * finished at once when there is no normal bonus. StartAnimTrigger watches the sequence field
 * every frame and runs the animation for the new step whenever it changes. Each tap moves sequence
 * one step through Today, Tomorrow, Total and Finish. The Finish step sets isFinished, which
 * LoginBonusScene reads through ILoginBonusComponent to move on.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Manager;

namespace Minerel.Scene
{
	public class NomalLoginBonusView : MonoBehaviour, ILoginBonusComponent
	{
		/// <summary>
		/// The panel image number is written with two digits, for example 3 becomes "03".
		/// </summary>
		private const string NormalBackground = "LoginBonus/Normal/loginbonus_normal_{0:D2}_CP";
		private const string StartdashBackground = "LoginBonus/StartDash/loginbonus_startdash_001_CP";
		public enum Sequence
		{
			Today,
			Tomorrow,
			Total,
			Finish,
		}
		/// <summary>
		/// Explicit interface implementation, so it can only be reached through
		/// ILoginBonusComponent.
		/// </summary>
		bool ILoginBonusComponent.IsFinished
			{
				get { return this.isFinished; }
			}
		private bool isFinished = false;

		[SerializeField] private LoginBonusScene view;
		[SerializeField] private Button touchArea;

		[SerializeField] private RawImage bgImage;
		[SerializeField] private Text messageText;
		[SerializeField] private GameObject titleText;
		[SerializeField] private GameObject titleTextStartdash;

		[SerializeField] private GiftableObjectIcon todayItemIcon;
		[SerializeField] private Text todayNumText;
		[SerializeField] private GameObject todayCursor;
		[SerializeField] private GameObject todayStamp;

		[SerializeField] private GiftableObjectIcon tomorrowItemIcon;
		[SerializeField] private Text tomorrowNumText;
		[SerializeField] private GameObject tomorrowCursor;

		[SerializeField] private GiftableObjectIcon totalItemIcon;
		[SerializeField] private Text totalNumText;
		[SerializeField] private Text totalDaysLeftText;
		[SerializeField] private GameObject totalCursor;
		[SerializeField] private GameObject totalStamp;

		/// <summary>
		/// Starts at Today, the enum default.
		/// </summary>
		private Sequence sequence;

		private void Start()
		{
			this.todayCursor.SetActive(false);
			this.todayStamp.SetActive(false);
			this.tomorrowCursor.SetActive(false);
			this.totalCursor.SetActive(false);
			this.totalStamp.SetActive(false);
			this.messageText.text = string.Empty;
			
			var TDManager = TempDataManager.LoginBonusData;
			
			NormalLoginBonus normalLoginBonus = null;
			TotalLoginBonus totalLoginBonus = null;

			// With no normal bonus the view reports finished immediately, and the scene's watcher
			// advances past it.
			if(TDManager.LoginBonus != null && TDManager.LoginBonus.HasNomalLoginBonus)
			{
				normalLoginBonus = TDManager.LoginBonus.normalLoginBonus;
				totalLoginBonus = TDManager.LoginBonus.totalLoginBonus;
			}
			else
			{
				this.isFinished = true;
				return;
			}
			
			Debug.Log("[LoginBonus] NormalLoginBonus SheetId: " + normalLoginBonus.loginBonusSheetId.ToString());

			var path = string.Empty;
			// A start-dash bonus uses a fixed background and the alternate title. Otherwise the
			// background is chosen by the panel number.
			if(normalLoginBonus.IsStartDash)
			{
				path = StartdashBackground;
				titleText.SetActive(false);
				titleTextStartdash.SetActive(true);
			}
			else
			{
				path = string.Format(NormalBackground, normalLoginBonus.PanelImageNumber());
				titleText.SetActive(true);
				titleTextStartdash.SetActive(false);
			}
				var tex = PersistentSingleton<ResourceManager>.I.LoadObject<Texture>(path);
			// If the load returns null, the texture already on the image is kept.
			if(tex != null)
			{
				this.bgImage.texture = tex;
			}

			// Only the first content entry is shown. The icon gets amount 0, and the count is
			// written into the text field instead.
			if(normalLoginBonus.today.contents.Count > 0)
			{
				var achievementContents = normalLoginBonus.today.contents[0];
				this.todayItemIcon.SetGiftItem(achievementContents.giftableType, achievementContents.giftableId, amount:0);
				this.todayNumText.text = "× " + achievementContents.amount;
			}

			if(normalLoginBonus.tomorrow.contents.Count > 0)
			{
				var achievementContents = normalLoginBonus.tomorrow.contents[0];
				this.tomorrowItemIcon.SetGiftItem(achievementContents.giftableType, achievementContents.giftableId, amount:0);
				this.tomorrowNumText.text = "× " + achievementContents.amount;
			}

			// Without a next total reward, the total texts and icon keep whatever they show in the
			// scene.
			if(totalLoginBonus.NextContent != null)
			{
				this.totalDaysLeftText.text = totalLoginBonus.DaysLeft.ToString();
				this.totalItemIcon.SetGiftItem(totalLoginBonus.NextContent.giftableType, totalLoginBonus.NextContent.giftableId, amount:0);
				this.totalNumText.text = "× " + totalLoginBonus.NextContent.amount;
			}			
		}

		public void StartAnimTrigger()
		{
			// DistinctUntilChanged passes the first value, so the Today animation plays on the
			// first frame after this call. After that, each change of sequence triggers Animation
			// once.
			this.UpdateAsObservable()
				.Select(_ => this.sequence)
				.DistinctUntilChanged()
				.Subscribe(_ =>
				{
					this.Animation();
				});

			// A tap plays the OK sound and advances one step.
			this.touchArea.OnOneClick(() => {
					Debug.Log("[LoginBonus] TouchArea Touched");
					PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_OK);
					this.SetNext();
			});
		}

		private void SetNext()
		{
			// Finish is the last step, so further taps change nothing.
			if(this.sequence == Sequence.Finish)
			{
				return;
			}

			this.sequence = (Sequence)((int)this.sequence + 1);

			Debug.Log(this.sequence);

		}

		private void Animation()
		{
			Debug.Log("[LoginBonus] Animation start");

			switch(this.sequence)
			{
				case Sequence.Today:
					this.TodayAnimation();
					break;
				case Sequence.Tomorrow:
					this.TomorrowAnimation();
					break;
				case Sequence.Total:
					// はじめて総合ログインボーナスを獲得する場合アニメーションをさせずスルー
					if(TempDataManager.LoginBonusData.LoginBonus.totalLoginBonus.IsAcquired)
					{
						this.TotalAnimation();
					}
					else
					{
						// Moves sequence to Finish, so on the next frame the watcher runs
						// FinishAnimation without a tap.
						this.SetNext();
					}
					break;
				case Sequence.Finish:
					this.FinishAnimation();
					break;
			}
		}

		private void TodayAnimation()
		{
			Debug.Log("[LoginBonus] TodayAnimation start");

			this.todayCursor.SetActive(true);
			this.todayStamp.SetActive(true);
			this.messageText.text = Localize.I.Get("TodaysLoginBonusReceived");
		}

		private void TomorrowAnimation()
		{
			Debug.Log("[LoginBonus] TomorrowAnimation start");
			// Each step hides the previous step's cursor so that only one cursor shows at a time.
			this.todayCursor.SetActive(false);
			this.tomorrowCursor.SetActive(true);
			this.messageText.text = Localize.I.Get("TomorrowsLoginBonus");
		}

		private void TotalAnimation()
		{
			Debug.Log("[LoginBonus] TotalAnimation start");

			this.tomorrowCursor.SetActive(false);
			this.totalCursor.SetActive(true);
			this.totalStamp.SetActive(true);
			this.messageText.text = Localize.I.Get("TotalLoginBonusReceived");
		}

		private void FinishAnimation()
		{
			Debug.Log("[LoginBonus] FinishAnimation start");
			
			this.totalCursor.SetActive(false);
			this.messageText.text = string.Empty;

			// LoginBonusScene reads this flag to move to the next mode.
			this.isFinished = true;
		}

		public void OnModeEnter()
		{
			this.touchArea.gameObject.SetActive(true);
		}

		public void OnModeExit()
		{
			// Hides the touch area so taps stop advancing this view once the scene has left it.
			this.touchArea.gameObject.SetActive(false);
		}
	}
}

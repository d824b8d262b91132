/*
 * Act recovery confirmation dialog. Show takes a snapshot of the star count, drink item amount,
 * current act and a shortage flag into Data, and Set uses that snapshot to choose which buttons
 * and texts appear. Start wires the buttons. Using drinks or stars sends a UserRecoveryActTask
 * through NetworkManager, and its callbacks open a result, cancelled or error dialog by comparing
 * the snapshot act with the player's act after the request. Cancel and back both close the dialog
 * and open an OK-only notice.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Minerel.Scene;
using Minerel.Manager;
using Minerel.Network;
using Minerel.GUI;
using Minerel.Dialog;
using Minerel.Model;
namespace Minerel.Scene.MainStory
{
	public class MainStoryActRecoveryConfirmDialog : DialogBase<MainStoryActRecoveryConfirmDialog>
	{
		/// <summary>
		/// Item id used three ways: to read the drink count in Show, as the resourceId for item
		/// recovery, and to look up the remaining amount after success.
		/// </summary>
		private const int DrinkItemId = 901;
		/// <summary>
		/// Snapshot filled by Show and read by the click handlers and the success callback, so Show
		/// must have run with a user present before any button is used.
		/// </summary>
		private MainStoryActRecoveryConfirmData Data;

		// タイトル
		[SerializeField]
		private Text headerText;
		[SerializeField]
		private Text staminaCountText;
		[SerializeField]
		private Text starCountText;
		[SerializeField]
		private Text shortageWarningText;
		[SerializeField]
		private Text normalBodyText;
		[SerializeField]
		private Text shortegeBodyText;
		[SerializeField]
		private ProgressBar actGauge;
		[SerializeField]
		private Text actText;

		//Button
		[SerializeField]
		private Button cancelButton;
		[SerializeField]
		private Button useStaminaButton;
		[SerializeField]
		private Button useStarButton;
		[SerializeField]
		private Button shortageStaminaButton;
		[SerializeField]
		private Button purchaseStarButton;

		// Events

		public override void OnBackEvent()
		{
			CancelRecovery();
		}
		// Use this for initialization
		void Start ()
		{
			//title、設定
			headerText.text = NonMonoSingleton<Localize>.I.Get("ActRecoveryMypageTitle");
			//各ボタンに、動き当てはめる
			cancelButton.OnOneClick(CancelRecovery);
			useStaminaButton.OnOneClick(() => {
				// With no drinks the click does nothing; Set already hides this button when the
				// count is zero.
				if(Data.staminaDrinkCount == 0) {
					return;
				}
				// If the act is already at or above the maximum, no request is sent and the
				// cancelled dialog opens instead.
				if(Data.currentAct >= Minerel.Manager.Player.User.Get.user.actMax){
					DialogBase<ActRecoveryCancelledDialog>.Open();
					Close();
				}else{
					Request(MainStoryActRecoveryConfirmDialog.ConsumeType.Item);
					Close();
				}
				return;
			});
			// Clicking the shortage button has no effect.
			shortageStaminaButton.OnOneClick(() => {
				return;
			});
			useStarButton.OnOneClick(() => {
				// Only zero stars are rejected here; Set shows this button only when starCount
				// reaches starForRecoverAct.
				if(Data.starCount == 0) {
					return;
				}
				if(Data.currentAct >= Minerel.Manager.Player.User.Get.user.actMax){
					DialogBase<ActRecoveryCancelledDialog>.Open();
					Close();
				}else{
					Request(MainStoryActRecoveryConfirmDialog.ConsumeType.Star);
					Close();
				}
				return;
			});
			purchaseStarButton.OnOneClick(() => {
				DialogUtil.ShowPurchaseStarDialog();
				Close();
				return;
			});
		}
		/// <summary>
		/// Closes this dialog first, then opens an OK-only notice (cancelButton is null) with the
		/// not-recovered message. The cancel button and back navigation both call this.
		/// </summary>
		private void CancelRecovery()
		{
			Close();
			DialogBase<OkCancelDialog, OkCancelDialog.Argument>.Open(new OkCancelDialog.Argument{
				title = NonMonoSingleton<Localize>.I.Get("ActRecoveryMypageTitleCancel"),
				description = NonMonoSingleton<Localize>.I.Get("ActRecoveryMypageNotRecoveredBody"),
				okButton = new OkCancelDialog.ButtonParameter{
					color = OkCancelDialog.ButtonColor.White,
					text = NonMonoSingleton<Localize>.I.Get("Ok"),
				},
				cancelButton = null,
			});
		}
	//ネットワーク
		private void Request(ConsumeType type)
		{
			UserRecoveryActTask task = new UserRecoveryActTask();
			// Star sets only the resource type; Item also sets DrinkItemId as the resource id.
			switch (type)
			{
				case ConsumeType.Star:
				task.Param.resourceType = UserRecoveryActTask.ResourceType.Star;
				break;
				case ConsumeType.Item:
				task.Param.resourceType = UserRecoveryActTask.ResourceType.RecoverItem;
				task.Param.resourceId = DrinkItemId;
				break;
			}
			var taskInfo = new NetworkManager.TaskListInfo (task);
			taskInfo.OnSuccess += () => {
				User user = Minerel.Manager.Player.User.Get.user;
				// -1 marks star recovery, where no item amount applies. For item recovery it is
				// the drink amount read after the request.
				int itemQuantity = (type == ConsumeType.Item ? Minerel.Manager.Player.Item.Get.GetByItemId(ItemType.RecoverItem, DrinkItemId).amount : -1);
				// Recovery counts as done only if the player's act rose above the snapshot taken
				// in Show; otherwise the cancelled dialog opens.
				if (this.Data.currentAct < user.CurrentAct)
				{
					DialogBase<ActRecoveryResultDialog, int>.Open(itemQuantity);
					this.Close ();
				}else{
					DialogBase<ActRecoveryCancelledDialog>.Open();
					this.Close();
				}
			};
			taskInfo.OnError += (_) => {
				// エラー時
				DialogBase<ActRecoveryErrorDialog>.Open();
				Close();
			};
			PersistentSingleton<NetworkManager>.I.Connect(taskInfo);
		}

		// 用途
		private void Set()
		{
			//ボタン設定
			bool stamina = Data.staminaDrinkCount > 0;
			// Star use needs at least the configured cost, while drink use needs only one drink.
			bool star = Data.starCount >= SharedConstants.I.user.starForRecoverAct;
			useStaminaButton.gameObject.SetActive(stamina);
			shortageStaminaButton.gameObject.SetActive(!stamina);
			useStarButton.gameObject.SetActive(star);
			purchaseStarButton.gameObject.SetActive(!star);
			//テキスト設定
			this.staminaCountText.text = Data.staminaDrinkCount.ToString();
			// The star display is capped: 1234567 shows as "999999+", while 999999 shows as is.
			this.starCountText.text = Data.starCount <= 999999 ? Data.starCount.ToString() : 999999.ToString() + "+";
			//不足アラートテキスト
			this.shortageWarningText.gameObject.SetActive (!stamina && !star);
			//説明文設定
			this.normalBodyText.gameObject.SetActive (!Data.isShortage);
			// Exactly one of the two body texts is visible, chosen by isShortage. The shortage
			// warning above shows only when neither drinks nor stars can be used.
			this.shortegeBodyText.gameObject.SetActive (Data.isShortage);
			//AP設定
			this.actGauge.SetMaxValue(Minerel.Manager.Player.User.Get.user.actMax);
			this.actGauge.SetCurrentValue(Minerel.Manager.Player.User.Get.user.CurrentAct);
			this.actText.text = NonMonoSingleton<Localize>.I.Format("ActFormat",Minerel.Manager.Player.User.Get.user.CurrentAct,Minerel.Manager.Player.User.Get.user.actMax);
		}
		public override void Show()
		{
	//設定
			User user = Minerel.Manager.Player.User.IsNull()? null : Minerel.Manager.Player.User.Get.user;
			// Without a user, Data and the display stay as they were.
			if(user == null) {
				return;
			}
			//オプション
			ActRecoveryOption option = TempDataManager.DialogData.data as ActRecoveryOption;
			Item drinkItem = Minerel.Manager.Player.Item.Get.GetByItemId(ItemType.RecoverItem, DrinkItemId);
			MainStoryActRecoveryConfirmData d =  new MainStoryActRecoveryConfirmData();
			// A missing option, or data of another type (the as-cast then gives null), counts as
			// shortage mode.
			d.isShortage = option == null || option.isShortageMode;
			d.starCount = user.Star;
			// No drink item record means zero drinks.
			d.staminaDrinkCount = drinkItem == null ? 0 : drinkItem.amount;
			d.currentAct = user.CurrentAct;
			this.Data = d;
			Set();
		}
		public class ActRecoveryOption 
		{
			public bool isShortageMode { get; set; }
		}
		public class MainStoryActRecoveryConfirmData
		{
			public bool isShortage { get; set; }
			public int staminaDrinkCount { get; set; }
			public int starCount { get; set; }
			public int currentAct { get; set; }
		}
		public enum ConsumeType {
            Item,
            Star
		}
	}
}

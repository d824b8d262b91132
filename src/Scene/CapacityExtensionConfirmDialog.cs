/*
 * Confirms a paid increase of the character capacity. Show reads the current capacity and star
 * count from the player's user data and passes them to Set, which also loads the max, star cost
 * and step from shared constants and fills the labels. The confirm button runs Validate, which
 * checks the capacity limit first and the star count second, then calls Request. Each redirect
 * stores its payload in TempDataManager.DialogData before opening the next dialog and closing this
 * one.
 */
using System.Collections.Generic;
using Minerel.GUI;
using Minerel.Manager;
using static Minerel.Manager.Player;
using Minerel.Network;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
	public class CapacityExtensionConfirmDialog : DialogBase<CapacityExtensionConfirmDialog>
	{
		/// <summary>
		/// Upper limit, star cost and capacity step; these are filled only in Set, so Validate
		/// depends on Set having run first.
		/// </summary>
		private int ExtendMax;
		private int StarRequired;
		private int IncreasedByUpgraded;

		public CapacityExtensionConfirmData Data { get; set; }

		[SerializeField]
		private Text	requireStarText			= null;		// 消費予定ラベル
		[SerializeField]
		private Text	possessionStarsText		= null;		// 所持スターラベル
		[SerializeField]
		private Text	capacityText			= null;		// 所持上限ラベル
		[SerializeField]
		private Button	cancelButton			= null;		// キャンセルボタン
		[SerializeField]
		private Button	confirmButton			= null;		// 確認ボタン

		private static readonly List<int> HandlingErrorCodes = new List<int>() {
			60004,	// コネクト：忍所上限強化エラー
		};

		private void Start()
		{
			cancelButton.OnOneClick(() => this.Close());
			confirmButton.OnOneClick(() => this.Validate());

		}

		public void Set(CapacityExtensionConfirmData data)
		{
			ExtendMax = SharedConstants.I.user.characterCapacity.max;
			StarRequired = SharedConstants.I.user.characterCapacity.starRequired;
			IncreasedByUpgraded = SharedConstants.I.user.characterCapacity.increasedByUpgraded;

			this.Data = data;

			requireStarText.text = Localize.I.Format("CharaExtensionConfirmBody", this.StarRequired,this.IncreasedByUpgraded);
			// Shows the capacity before and after the increase, e.g. current 100 with a step of 10
			// gives 100 and 110.
			capacityText.text = Localize.I.Format("CharaExtensionConfirmQuotaFromTo", data.currentCapacity, data.currentCapacity + IncreasedByUpgraded);
			// Star counts above 999999 are capped for display, e.g. 1234567 shows as 999999+.
			possessionStarsText.text = data.possessionStars <= 999999 ? data.possessionStars.ToString() : (999999).ToString() + "+";
		}

		private void Validate()
		{
			//忍所上限超えチェック
			if (this.Data.currentCapacity >= ExtendMax)
			{
				// Capacity already at or above the max takes priority, so a player at the limit
				// with too few stars sees this dialog, not the shortage warning.
				var data = new CapacityExtensionCancelledDialog.CapacityExtensionCancelledData()
				{
					capacityLimit = this.Data.currentCapacity,
				};
				TempDataManager.DialogData.data = data;
				DialogBase< CapacityExtensionCancelledDialog>.Open();
				this.Close();
				return;
			}
			else if (this.Data.possessionStars < StarRequired)

			{
				var data = new ShortageStarWarningDialog.ShortageStarWarningData()
				{
					required = this.StarRequired,
					possession = this.Data.possessionStars,
				};
				TempDataManager.DialogData.data = data;
				DialogBase<ShortageStarWarningDialog>.Open();
				this.Close();
				return;

			}

			Request();
		}

		private void Request()
		{
			var characterCapacityTask = new UserCharacterCapacityTask();
			var list = new NetworkManager.TaskListInfo(characterCapacityTask);
			
			// The result values are read from User.Get when the request completes, not taken from
			// the confirm data.
			list.OnSuccess +=() =>
			{
				var completeData = new CapacityExtensionResultDialog.CharaExtensionResultData()
				{
					currentCapacity = User.Get.user.characterCapacity,
					possessionStars = User.Get.user.Star
				};

				TempDataManager.DialogData.data = completeData;
				this.Close();
				DialogBase<CapacityExtensionResultDialog>.Open();
			};

			list.OnError += (NetworkManager.ErrorResponse response) =>
			{
				this.Close();
				NetworkManager.ShowApiErrorDialog(response, HandlingErrorCodes);
			};

			NetworkManager.I.Connect(list);

		}

		public override void Show()
		{
			// Without loaded user data, Set is skipped and both the labels and Data keep their
			// earlier values.
			if (User.Get != null && User.Get.user != null)
			{ 
				var data = new CapacityExtensionConfirmData()
				{
					currentCapacity = User.Get.user.characterCapacity,
					possessionStars = User.Get.user.Star
				};
				this.Set(data);
			}

		}

		public class CapacityExtensionConfirmData
		{
			public int	currentCapacity;
			public int	possessionStars;
		}
	}
}

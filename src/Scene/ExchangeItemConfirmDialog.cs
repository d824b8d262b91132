/*
 * Confirms exchanging pocket money for a shop item. Show takes an ExchangeItemConfirmData from
 * TempDataManager.DialogData, and Set fills the labels. On confirm, Validate opens a pocket money
 * shortage warning when the money held is below the price; otherwise Request sends a purchase task
 * together with a product list fetch. Success opens the result dialog with the current money, item
 * title and item count; an error closes this dialog and shows the API error dialog with
 * HandlingErrorCodes.
 */
using System.Collections.Generic;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
	public class ExchangeItemConfirmDialog : DialogBase<ExchangeItemConfirmDialog>
	{
		public ExchangeItemConfirmData Data { get; set; }

		[SerializeField]
		private Text	requireMoneyText		= null;		// 消費予定ラベル
		[SerializeField]
		private Text	possessionItemsText		= null;		// 所持アイテムラベル
		[SerializeField]
		private Text	possessionMoneyText		= null;		// 所持お小遣いラベル
		[SerializeField]
		private Button	cancelButton			= null;		// キャンセルボタン
		[SerializeField]
		private Button	confirmButton			= null;		// 確認ボタン

		public static readonly List<int> HandlingErrorCodes = new List<int>()
		{
			10001,  // ユーザーモデルエラー(コネクトで使用)
			60006,	// コネクト：ショップ商品ルームルール対象外
			50001,	// コネクト：交換ショップ商品不整合
			50002,	// コネクト：交換ショップ商品のコレクション未獲得
			50003,	// コネクト：交換ショップ商品のレア度不足
			90002,	// コネクト：報酬加算に失敗
			90005,	// コネクト：交換ショップ商品対象外
			90006,	// コネクト：購入処理に失敗しました
		};

		private void Start()
		{
			cancelButton.OnOneClick(() => this.Close());
			confirmButton.OnOneClick(() => this.Validate());
		}

		public void Set(ExchangeItemConfirmData data)
		{
			this.Data = data;
			requireMoneyText.text = Localize.I.Format("ExchangeItemConfirmBody", data.requiredMoney, data.name);
			possessionItemsText.text = data.possessionItem.ToString();
			// Money above 99999999 is capped for display, e.g. 123456789 shows as 99999999+.
			possessionMoneyText.text = data.possessionMoney <= 99999999 ? data.possessionMoney.ToString() : (99999999).ToString() + "+";
		}

		private void Validate()
		{
			//お小遣い不足チェック
			if (this.Data.possessionMoney < this.Data.requiredMoney)
			{

				// The warning dialog reads this payload from TempDataManager, so it has to be
				// stored before Open.
				var data = new ShortagePocketMoneyWarningDialog.ShortagePocketMoneyWarningData()
				{
					required = this.Data.requiredMoney,
					possession = this.Data.possessionMoney,
				};
				TempDataManager.DialogData.data = data;
				DialogBase<ShortagePocketMoneyWarningDialog>.Open();
				this.Close();
				return;

			}

			Request();
		}

		private void Request()
		{
			// The purchase sends the item id as a single-element string array.
			var productsPurchaseTask = new ShopProductsPurchaseTask(new string[] {this.Data.itemInfo.id.ToString()});
			// The product list is listed after the purchase in the same TaskListInfo, and with
			// CacheEnabled false it is requested fresh rather than served from cache.
			var productsTask = new ShopProductsTask
			{
				CacheEnabled = false,
			};

			var list = new NetworkManager.TaskListInfo(new List<ApiTask>()
			{
				productsPurchaseTask,
				productsTask,
			});
			list.OnSuccess +=() =>
			{
				//交換成功時のダイアログを開く

				var data = new ExchangeItemResultDialog.Argument()
				{
					possessionMoney = Player.User.Get.user.pocketMoney,
					name = this.Data.itemInfo.title,
					possessionItem = ExchangeItemMode.CurrentItemCount(this.Data.itemInfo)
				};
				this.Close();
				// The result dialog receives its Argument through Open rather than
				// TempDataManager; its name comes from itemInfo.title, not Data.name.
				DialogBase< ExchangeItemResultDialog,ExchangeItemResultDialog.Argument>.Open(data);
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
			// Returns without calling Set when no ExchangeItemConfirmData is stored, leaving the
			// earlier labels and Data in place.
			var data = TempDataManager.DialogData.data as ExchangeItemConfirmData;

			if (data == null)
			{
				return;
			}
			this.Set(data);
		}

		public class ExchangeItemConfirmData
		{
			public ulong			requiredMoney;
			public ulong			possessionMoney;
			public string			name;
			public int				possessionItem;
			public ShopItemInfo		itemInfo;
		}
	}
}

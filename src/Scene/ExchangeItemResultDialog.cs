/*
 * Result dialog for an item exchange. Show receives an Argument from its opener, puts the item
 * name into the localized result text and shows the item count and money held. The close button
 * returns true as the dialog result.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;

namespace Minerel.Scene
{
	public class ExchangeItemResultDialog : DialogBase< ExchangeItemResultDialog, ExchangeItemResultDialog.Argument, bool>
	{
		public Argument Data { get; set; }

		[SerializeField]
		private Text	resultText				= null;		// 結果ラベル
		[SerializeField]
		private Text	possessionItemsText		= null;		// 所持アイテムラベル
		[SerializeField]
		private Text	possessionMoneyText		= null;		// 所持お小遣いラベル
		[SerializeField]
		private Button	closeButton				= null;		// 確認ボタン

		private void Start()
		{
			closeButton.OnOneClick(() => this.Close(true));
		}

		public override void Show(ExchangeItemResultDialog.Argument data)
		{
			this.Data = data;
			resultText.text = Localize.I.Format("ExchangeItemResultBody", data.name);
			possessionItemsText.text = data.possessionItem.ToString();
			// Money is shown uncapped here, unlike the 99999999+ display in the confirm dialog.
			possessionMoneyText.text = data.possessionMoney.ToString();
		}

		public class Argument
		{
			public ulong	possessionMoney;
			public string	name;
			public int		possessionItem;
		}
	}
}

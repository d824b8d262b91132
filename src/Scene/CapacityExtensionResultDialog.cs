/*
 * Shows the character capacity and star count after a capacity increase, reading both from the
 * player's user data when shown; the close button only closes the dialog.
 */
using Minerel.GUI;
using Minerel.Manager;
using static Minerel.Manager.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
	public class CapacityExtensionResultDialog : DialogBase<CapacityExtensionResultDialog>
	{
		public CharaExtensionResultData Data { get; set; }

		[SerializeField]
		private Text	possessionStarsText		= null;		// 所持スターラベル
		[SerializeField]
		private Text	capacityText			= null;		// 所持上限ラベル
		[SerializeField]
		private Button	closeButton				= null;		// 確認ボタン

		private void Start()
		{
			closeButton.OnOneClick(() => this.Close());
		}

		public void Set(CharaExtensionResultData data)
		{
			this.Data = data;
			// Values are written as plain numbers, so stars are not capped at 999999 here the way
			// the confirm dialog caps them.
			capacityText.text = data.currentCapacity.ToString();
			possessionStarsText.text = data.possessionStars.ToString();
		}

		public override void Show()
		{
			// With no user data loaded, the labels are left as they were.
			if (User.Get == null || User.Get.user == null)
			{
				return;
			}
			var data = new CharaExtensionResultData()
			{
				currentCapacity = User.Get.user.characterCapacity,
				possessionStars = User.Get.user.Star
			};
			this.Set(data);

		}


		public class CharaExtensionResultData
		{
			public int	currentCapacity;
			public int	possessionStars;
		}
	}
}

/*
 * Shows the player's star count, star pieces and coin budget, and opens the star purchase dialog
 * from the star button.
 */
using Minerel.Model;
using Minerel.Manager;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Minerel.GUI
{
	/// <summary>
	/// スタミナ、ゲーム内通貨、プレミアム通貨表示用コントローラ
	/// </summary>
	public class StarCoinHeader : MonoBehaviour
	{
		[SerializeField]
		private Text starText;
		[SerializeField]
		private Text starPiece;
		[SerializeField]
		private Button starButton;
		[SerializeField]
		private Text coinText;

		/// <summary>
		/// ガチャアニメーションに表示を追従させない場合はtrue
		/// </summary>
		public bool IsGetAfterAnimation { get; set; }

		private void Start()
		{
			// 開くボタン
			starButton.OnOneClick(() => {
				DialogUtil.ShowPurchaseStarDialog();
			});

			// データ反映
			this.UpdateAsObservable()
			    .Where(_ => !IsGetAfterAnimation)
			    .Where(_ => !Minerel.Manager.Player.User.IsNull())
			    .Select(_ => Minerel.Manager.Player.User.Get.user)
			    .DistinctUntilChanged()
			    .Subscribe(user => {
					// The user is polled every frame, but this runs only when it differs from the
					// previous one under default equality, IsGetAfterAnimation is false and user
					// data exists.
					starText.text = user.StarText;
					coinText.text = user.ClubBudget;
					// StarPieceFormat receives the star piece count as argument 0 and the exchange
					// rate as argument 1.
					starPiece.text = string.Format(Localize.I.Get("StarPieceFormat"), user.starPiece, SharedConstants.I.user.starPieceExchaneRate);
				});
		}
	}
}

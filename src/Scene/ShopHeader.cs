/*
 * Shows the player's stars, star pieces, pocket money, club budget and character count against
 * capacity in the shop header. Each value is refreshed by per-frame polling of Player data, and a
 * stream emits only when the User object reference changes. Star texts sit on a separate stream
 * that pauses while IsGetAfterAnimation is true. Count and capacity are held in two reactive
 * properties that both write one text.
 */
namespace Minerel.Scene
{
    using System;
    using Minerel.GUI;
    using Minerel.Manager;
    using Minerel.Model;
    using UniRx;
    using UniRx.Triggers;
    using UnityEngine;
    using UnityEngine.UI;

    public class ShopHeader : MonoBehaviour
    {
        [SerializeField]
        private Text starText;
        [SerializeField]
        private Text pocketMoneyText;
        [SerializeField]
        private Text clubBudgetText;
        [SerializeField]
        private Button starButton;
        [SerializeField]
        private Text starPiece;
        [SerializeField]
        private Text characterCapacityText;
        private IntReactiveProperty characterCount = new IntReactiveProperty(0);
        private IntReactiveProperty characterCapacity = new IntReactiveProperty(0);

        private void Start()
        {
            // Whichever property changes rebuilds the text with the other's current value, e.g.
            // count 12 and capacity 50 fill the format with "12" and "50".
            this.characterCount.SubscribeToText<int>(this.characterCapacityText, count => string.Format(NonMonoSingleton<Localize>.I.Get("CharacterCapacityFormat"), count.ToString(), this.characterCapacity.Value.ToString()));
            this.characterCapacity.SubscribeToText<int>(this.characterCapacityText, capacity => string.Format(NonMonoSingleton<Localize>.I.Get("CharacterCapacityFormat"), this.characterCount.Value.ToString(), capacity.ToString()));
            this.UpdateAsObservable().Where<Unit>(_ => !Player.User.IsNull()).Select<Unit, User>(_ => Player.User.Get.user).DistinctUntilChanged<User>().Subscribe<User>(user => {
                this.pocketMoneyText.text = user.PocketMoney.ToString();
                this.clubBudgetText.text = user.ClubBudget.ToString();
                this.characterCapacity.Value = user.characterCapacity;
            });
            // The flag check comes before DistinctUntilChanged, so a User changed during the pause
            // is shown on the first frame after the flag clears, while an unchanged one emits
            // nothing.
            this.UpdateAsObservable().Where<Unit>(_ => !Player.User.IsNull()).Where<Unit>(_ => !this.IsGetAfterAnimation).Select<Unit, User>(_ => Player.User.Get.user).DistinctUntilChanged<User>().Subscribe<User>(user => {
                this.starText.text = user.StarText;
                this.starPiece.text = string.Format(NonMonoSingleton<Localize>.I.Get("StarPieceFormat"), user.starPiece, SharedConstants.I.user.starPieceExchaneRate);
            });
            // Polled every frame without a distinct step; the IntReactiveProperty only notifies
            // subscribers when the value changes.
            this.UpdateAsObservable().Where<Unit>(_ => !Player.Character.IsNull()).Select<Unit, int>(_ => Player.Character.Get.characters.Count).Subscribe<int>(count => this.characterCount.Value = count);
            // The star button is optional; when it is absent, no purchase-star handler is wired.
            if (this.starButton != null)
            {
                this.starButton.OnOneClick(delegate {
                    DialogUtil.ShowPurchaseStarDialog();
                });
            }
        }

        public void Set(User user)
        {
        }

        public void HideStarButton()
        {
            if (this.starButton != null)
            {
                this.starButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// While true, star and star-piece texts are not refreshed.
        /// </summary>
        public bool IsGetAfterAnimation { get; set; }
    }
}

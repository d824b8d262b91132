/*
 * Asks the player to confirm a gacha pull before a star or ticket cost is spent. Show reads
 * GachaConfimDialogData from the temp dialog data store, sets the title, and picks the star or
 * ticket panel from the variation's resource type. Each panel shows the player's balance and a
 * cost message, and switches its button on only when the balance covers currentDiscount. Awake
 * wires both scout buttons to run the stored onSubmit and then close. The star panel can also open
 * the star purchase dialog, and it redraws whenever the player's user object changes.
 */
using System;
using UnityEngine;
using Minerel.Manager;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Network;
using Minerel.Model;
using UniRx;
using UniRx.Triggers;
using Minerel.Model.Master;

namespace Minerel.Scene
{
    /// <summary>
    /// ガチャ確認ダイアログ
    /// </summary>
    public class GachaConfirmDialog : Minerel.GUI.DialogBase<GachaConfirmDialog>
    {
        /// <summary>
        /// This is placed in TempDataManager.DialogData.data before the dialog opens. If onSubmit
        /// is null, the scout buttons only close the dialog.
        /// </summary>
        public class GachaConfimDialogData
        {
            public Gacha gacha;
            public GachaVariation gachaVariation;
            public Action onSubmit;
        }

        /// <summary>
        /// Marked Serializable so Unity fills its widget references from the inspector. Its methods
        /// are called through the field, so they update the dialog's own copy.
        /// </summary>
        [Serializable]
        struct StarView
        {
            [SerializeField] public GameObject parent;
            [SerializeField] Text message;
            [SerializeField] GameObject alert;
            [SerializeField] Text starLabel;
            [SerializeField] Text starNum;

            [SerializeField] OmniButton omniButton;

            [SerializeField] public Button scoutButton;
            [SerializeField] public Button buyStarButton;

            /// <summary>
            /// Kept so UpdateGachaVariation can be re-run without an argument when the balance
            /// changes.
            /// </summary>
            GachaVariation gachaData;
            public void SetGachaVariation(GachaVariation gachaVariation)
            {
                this.gachaData = gachaVariation;
                this.UpdateGachaVariation();
            }

            public void UpdateGachaVariation()
            {
                // Does nothing until SetGachaVariation has stored a variation.
                if(this.gachaData == null)
                {
                    return;
                }
                // A purchasedStarOnly variation counts only purchased stars; any other variation
                // uses the user's total Star.
                var star = (this.gachaData.purchasedStarOnly) ?
                    Minerel.Manager.Player.User.Get.user.purchasedStar:
                    Minerel.Manager.Player.User.Get.user.Star;
                // Large balances are capped in the label. For example, 1234567 shows as "999999+"
                // with no unit, while 500 shows as "500" followed by the localized unit.
                this.starNum.text = (star <=999999) ? 
                    star.ToString() + NonMonoSingleton<Localize>.I.Get("StarUnit"):
                    999999.ToString() + "+";
                
                this.starLabel.text = (!this.gachaData.purchasedStarOnly) ?
                     NonMonoSingleton<Localize>.I.Get("HaveStar"):
                     NonMonoSingleton<Localize>.I.Get("HavePurchasedStar"); 

                var pink = CommonUtil.ConvertToColorCode(TextSetting.I.GetFontColorSetting(TextSetting.FontColor.Pink).color);
                // The localized format receives the pink color code and the cost, currentDiscount.
                this.message.text = String.Format(NonMonoSingleton<Localize>.I.Get("ConfirmUseStarMessageFormScout"), pink, this.gachaData.currentDiscount);

                // The alert shows, and the button is switched off, exactly when the cost exceeds
                // the balance. For example, a cost of 300 with 250 stars shows the alert and
                // blocks scouting.
                this.alert.gameObject.SetActive(this.gachaData.currentDiscount > star);

                this.omniButton.SwitchToggle(this.gachaData.currentDiscount <= star);
            }
        }

        [Serializable]
        struct TicketView
        {
            [SerializeField] public GameObject parent;

            [SerializeField] Text message;
            [SerializeField] Text ticketNum;

            [SerializeField] OmniButton omniButton;

            [SerializeField] public Button scoutButton;

            public void SetGachaVariation(GachaVariation gachaVariation)
            {
                // resourceId selects both the ticket master entry used for the message title and
                // the held item used for the count.
                MasterItemGachaTicketController itemMaster = Minerel.Manager.Master.ItemGachaTicket;
                ItemGachaTicket itemGachaTicket = itemMaster.Get((int)gachaVariation.resourceId);
                this.message.text =
                    String.Format(NonMonoSingleton<Localize>.I.Get("ConfirmUseTicketMessageFormScout"), itemGachaTicket.title);

                PlayerItem item = Minerel.Manager.Player.Item.Get;
                Item tickets = item.GetByItemId(ItemType.GachaTicket, (int)gachaVariation.resourceId);
                // A ticket the player does not hold counts as zero, so any positive cost switches
                // the button off.
                int ticketAmount = tickets != null ? tickets.amount : 0;
                this.ticketNum.text = String.Format(
                    "{0}{1}", ticketAmount.ToString(), NonMonoSingleton<Localize>.I.Get("TicketUnit"));

                // Same rule as for stars: the button is on only when the held tickets cover
                // currentDiscount.
                this.omniButton.SwitchToggle(gachaVariation.currentDiscount <= ticketAmount);
            }

        }

        /// <summary>
        /// ガチャ名
        /// </summary>
        [SerializeField]
        private Text gachaName;

        /// <summary>
        /// Copied from the dialog data in Show, and invoked by either scout button before the
        /// dialog closes.
        /// </summary>
        private Action onClickSubmitButton;

        [SerializeField]
        StarView starView;
        [SerializeField]
        TicketView ticketView;
        private void Awake()
        {
            // The submit callback runs first and Close follows.
            this.starView.scoutButton.OnOneClick(() =>
            {
                // ガチャを引く
                if (onClickSubmitButton != null)
                {
                    onClickSubmitButton();
                }

                Close();
            });

            this.starView.buyStarButton.OnOneClick(() =>
            {
                DialogUtil.ShowPurchaseStarDialog();
            });

            this.ticketView.scoutButton.OnOneClick(() =>
            {
                // ガチャを引く
                if (onClickSubmitButton != null)
                {
                    onClickSubmitButton();
                }

                Close();
            });
        }



        public override void Show()
        {
            var dialogData = Minerel.Manager.TempDataManager.DialogData.data as GachaConfimDialogData;
            // Without data of this type the dialog keeps whatever it last showed.
            if (dialogData == null)
                return;
            this.onClickSubmitButton = dialogData.onSubmit;

            // ガチャテキスト
            this.gachaName.text = dialogData.gacha.title;

            // 所持数テキスト
            if (dialogData.gachaVariation.resourceType == GachaVariation.ResourceType.Star)
            {
                this.starView.parent.SetActive(true);
                this.ticketView.parent.SetActive(false);

                this.starView.SetGachaVariation(dialogData.gachaVariation);

                // Each frame while a user exists, the current user object is compared with the
                // previous one. When it is a different object, the star panel's balance, alert and
                // button are redrawn.
                this.UpdateAsObservable().Where(_ =>
                {
                    return !Minerel.Manager.Player.User.IsNull();
                }).Select(_ =>
                {
                    return Minerel.Manager.Player.User.Get.user;
                }).DistinctUntilChanged().Subscribe(_=>
                {
                    this.starView.UpdateGachaVariation();
                });
            }

            // The two resource types are checked separately; a variation of any other type leaves
            // both panels as they were.
            if (dialogData.gachaVariation.resourceType == GachaVariation.ResourceType.GachaTicket)
            {
                this.starView.parent.SetActive(false);
                this.ticketView.parent.SetActive(true);

                this.ticketView.SetGachaVariation(dialogData.gachaVariation);
            }
        }
    }
}

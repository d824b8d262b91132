/*
 * Fills a gacha menu panel for one gacha. It shows the player's free and purchased star counts and
 * shows or hides each of the single, multiple, daily and ticket draw buttons, depending on whether
 * the gacha offers a variation of that type. It then points every button's click at the enclosing
 * GachaListItem's handler. The ticket button and the ticket count appear only when a ticket
 * variation exists and names a resource id, whose held amount is read from the player's items.
 * After setup, a per-frame stream rewrites the star texts whenever the user value changes.
 */
using System;
using System.Linq;
using Minerel.Manager;
using Minerel.Model;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;


namespace Minerel.GUI
{
    public class NormalGachaMenu : GachaMenuAbstract
    {
        [SerializeField] GameObject scoutTicketParent;
        [SerializeField] Text scoutTicketNum;
        [SerializeField] Text purchasedStarNum;
        [SerializeField] Text freeStarNum;
        [SerializeField] GachaButton singleButton;
        [SerializeField] GachaButton multipleButton;
        [SerializeField] GachaButton dailyButton;
        [SerializeField] GachaButton ticketButton;

        public override void SetGacha(Gacha gacha)
        {
            base.SetGacha(gacha);
            freeStarNum.text = GetFreeStarNumText(Player.User.Get.user);
            purchasedStarNum.text = GetPurchasedStarNumText(Player.User.Get.user);

            GachaVariation gachaVariation;

            // Find returns the first variation of this type or null; null hides the button and
            // skips its setup, so a hidden button keeps whatever gacha it was last given.
            gachaVariation = gacha.variations.Find(a => a.type == GachaVariation.GachaVariationType.Single);
            singleButton.gameObject.SetActive(gachaVariation != null);
            if (gachaVariation != null)
            {
                singleButton.SetGacha(gacha, gachaVariation);
            }

            gachaVariation = gacha.variations.Find(a => a.type == GachaVariation.GachaVariationType.Multiple);
            multipleButton.gameObject.SetActive(gachaVariation != null);
            if (gachaVariation != null)
            {
                multipleButton.SetGacha(gacha, gachaVariation);
            }

            gachaVariation = gacha.variations.Find(a => a.type == GachaVariation.GachaVariationType.Daily);
            dailyButton.gameObject.SetActive(gachaVariation != null);
            if (gachaVariation != null)
            {
                dailyButton.SetGacha(gacha, gachaVariation);
            }

            gachaVariation = gacha.variations.Find(a => a.type == GachaVariation.GachaVariationType.Ticket);
            // The resourceId check is needed because the lookup below reads resourceId.Value; a
            // ticket variation without an id hides both the button and the ticket count.
            ticketButton.gameObject.SetActive(gachaVariation != null && gachaVariation.resourceId.HasValue);
            scoutTicketParent.SetActive(gachaVariation != null && gachaVariation.resourceId.HasValue);
            if (gachaVariation != null && gachaVariation.resourceId.HasValue)
            {
                Item ticketItem = Player.Item.Get.GetByItemId(ItemType.GachaTicket, gachaVariation.resourceId.Value);
                // A player who holds none of this ticket sees 0.
                scoutTicketNum.text = GetTicketNumText(ticketItem != null ? ticketItem.amount : 0);
                ticketButton.SetGacha(gacha, gachaVariation);
            }

            // A GachaListItem must exist above this menu, or the assignments below throw a
            // NullReferenceException.
            GachaListItem gachaListItem = GetComponentInParent<GachaListItem>();
            singleButton.onClick = gachaListItem.onClickGachaButton;
            multipleButton.onClick = gachaListItem.onClickGachaButton;
            dailyButton.onClick = gachaListItem.onClickGachaButton;
            ticketButton.onClick = gachaListItem.onClickGachaButton;

            // Frames where the user is null are skipped, and DistinctUntilChanged passes a user
            // value on only when it differs from the previous one, so the texts are not rewritten
            // every frame. Each call to SetGacha adds another subscription.
            this.UpdateAsObservable()
                 .Where(_ => !Player.User.IsNull())
                 .Select(_ => Player.User.Get.user)
                 .DistinctUntilChanged()
                 .Subscribe(_ =>
                 {
                     freeStarNum.text = GetFreeStarNumText(Player.User.Get.user);
                     purchasedStarNum.text = GetPurchasedStarNumText(Player.User.Get.user);
                 });
        }
    }
}

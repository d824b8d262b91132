/*
 * Drives a ticket-priced draw button. It stores the gacha and variation, shows a message when any
 * variation of the gacha is ticket-only, and enables the button only when the player holds at
 * least one usable ticket. Clicks go to the enclosing GachaButton's onClick once both values are
 * set.
 */
using System.Linq;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;


namespace Minerel.GUI
{
    public class TicketGachaButton : MonoBehaviour
    {
        [SerializeField] Button button;
        [SerializeField] OmniButton omniButton;
        [SerializeField] GameObject message;

        Gacha gacha;
        GachaVariation gachaVariation;

        public void Awake()
        {
            GachaButton parent = GetComponentInParent<GachaButton>();
            button.OnOneClick(() =>
            {
                if (gacha != null && gachaVariation != null && parent.onClick != null)
                {
                    parent.onClick(gacha, gachaVariation);
                }
            });
        }

        public void SetGacha(Gacha gacha, GachaVariation gachaVariation)
        {
            this.gacha = gacha;
            this.gachaVariation = gachaVariation;

            message.SetActive(gacha.variations.Any(a => a.IsTicketOnlyGacha()));
            omniButton.SwitchToggle(CanExecuteGacha(gacha, gachaVariation));
        }

        bool CanExecuteGacha(Gacha gacha, GachaVariation gachaVariation)
        {
            // When a ticket-only variation exists, the tickets of every variation are added up, so
            // holding 0 of one ticket and 2 of another enables the button. Every variation must
            // then carry a resourceId, because .Value is read for each one.
            if (gacha.variations.Any(a => a.IsTicketOnlyGacha()))
            {
                int amount = 0;
                foreach (GachaVariation i in gacha.variations)
                {
                    Item item = Player.Item.Get.GetByItemId(ItemType.GachaTicket, i.resourceId.Value);
                    amount += item != null ? item.amount : 0;
                }
                return 1 <= amount;
            }
            else
            {
                // Otherwise only this variation's own ticket counts, and an item the player lacks
                // means disabled.
                Item item = Player.Item.Get.GetByItemId(ItemType.GachaTicket, gachaVariation.resourceId.Value);
                return item != null ? 1 <= item.amount : false;
            }
        }
    }
}

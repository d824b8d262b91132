/*
 * Fills a ticket-only gacha menu. For every variation it clones a ticket row template under the
 * list content and fills in that variation's ticket details. It then wires the first variation
 * whose resource is a gacha ticket to the single ticket button, whose clicks go to the enclosing
 * GachaListItem's handler.
 */
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;


namespace Minerel.GUI
{
    public class TicketOnlyGachaMenu : GachaMenuAbstract
    {
        [SerializeField] GameObject ticketGachalistItem;
        [SerializeField] GameObject gachaListItemContent;
        [SerializeField] GachaButton ticketButton;

        public override void SetGacha(Gacha gacha)
        {
            base.SetGacha(gacha);

            // チケット
            foreach (GachaVariation variation in gacha.variations)
            {
                GameObject obj = GameObjectUtil.Instantiate(ticketGachalistItem, gachaListItemContent.transform, null);
                obj.GetComponent<GachaCommonTicket>().SetTicketDetail(variation);
                // Each clone is activated only after its details are filled in.
                obj.SetActive(true);
            }

            // ガチャチケット
            GachaVariation gachaVariation = gacha.variations.Find(a => a.resourceType == GachaVariation.ResourceType.GachaTicket);
            // Without a gacha-ticket variation the button is hidden and left unconfigured, but its
            // onClick is still assigned below.
            ticketButton.gameObject.SetActive(gachaVariation != null);
            if (gachaVariation != null)
            {
                ticketButton.SetGacha(gacha, gachaVariation);
            }

            GachaListItem gachaListItem = GetComponentInParent<GachaListItem>();
            ticketButton.onClick = gachaListItem.onClickGachaButton;
        }
    }
}

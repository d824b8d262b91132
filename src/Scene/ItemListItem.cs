/*
 * Fills one item-list row with a name, description, capped count and icon. The data comes from
 * either an owned item or a point resource plus an amount.
 */
using Minerel.GUI;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class ItemListItem : MonoBehaviour
    {
        [SerializeField] private PrefabPresenter icon;
        [SerializeField] private Text            itemName;
        [SerializeField] private Text            description;
        [SerializeField] private Text            count;

        public void Set(Item item)
        {
            var master = item.MasterItem();
            itemName.text = master.title;
            description.text = master.description;
            SetAmount(item.amount);

            var icon = this.icon.GetContent<GiftableObjectIcon>();
            icon.SetItem(item.itemType, item.itemId);
        }

        public void Set(MasterPointResource item, int amount)
        {
            itemName.text    = item.title;
            description.text = item.description;
            SetAmount(amount);

            var icon = this.icon.GetContent<GiftableObjectIcon>();
            // The icon's second argument is 0 here, while owned items pass their item id.
            icon.SetPointResource(item.type, 0);
        }

        private void SetAmount(int amount)
        {
            // Counts above 999 are capped: 1000 shows "999+", while 999 shows "999".
            count.text = amount > 999 ? "999+" : amount.ToString();
        }
    }
}

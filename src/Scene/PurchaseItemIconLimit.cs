/*
 * Shows a shop tile's purchase-limit bubble: it is hidden when totalCount is 0, and otherwise
 * shows the reached or under-limit state with the PurchaseLimit count.
 */
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class PurchaseItemIconLimit : MonoBehaviour
    {
        [SerializeField]
        private GameObject fukidashi;
        [SerializeField]
        private GameObject underLimit;
        [SerializeField]
        private GameObject reachLimit;
        [SerializeField]
        private Text restNum;

        public void Set(ShopItemInfo item)
        {
            // A totalCount of 0 means the item has no purchase cap.
            if (item.totalCount == 0)
            {
                fukidashi.SetActive(false);
                return;
            }
            
            var isLimit = item.IsPurchaseLimit();

            reachLimit.SetActive(isLimit);
            underLimit.SetActive(!isLimit);
            restNum.text = item.PurchaseLimit.ToString();
        }
    }
}

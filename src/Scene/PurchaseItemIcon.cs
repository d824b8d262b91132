/*
 * Displays one shop item tile and passes purchase and character-detail clicks to its owner through
 * two Action fields. Set stores the item and fills the title, description, price, purchase-limit
 * badge, expiry and gift icon. The point resource type taken from pointResourceType decides which
 * currency icon and which purchase button appear. The click handlers do nothing until Set has
 * stored an item.
 */
using System;
using Minerel.GUI;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class PurchaseItemIcon : MonoBehaviour
    {
        public enum PointType
        {
            Star = 0,
            ClubBudget = 1
        }

        /// <summary>
        /// Stored by Set and read by CreateIcon and both click handlers.
        /// </summary>
        private ShopItemInfo ItemInfo;

        [SerializeField]
        private PrefabPresenter giftIcon;

        [SerializeField]
        private Text titleText;
        [SerializeField]
        private Text descriptionText;
        [SerializeField]
        private Image pointResourceStar;
        [SerializeField]
        private Image pointResourceBudget;
        [SerializeField]
        private Text amountText;
        [SerializeField]
        private Button charaDetailButton;
        [SerializeField]
        private Button purchaseByStarButton;
        [SerializeField]
        private Button disablePurchaseByStarButton;
        [SerializeField]
        private Button purchaseByBudgetButton;
        [SerializeField]
        private Button disablePurchaseByBudgetButton;
        [SerializeField]
        private PurchaseItemIconLimit limit;
        [SerializeField] 
        private GameObject timeLimit;
        [SerializeField]
        private Text timeLimitText;

        /// <summary>
        /// Raised with the stored item; if no listener is attached, the call is skipped.
        /// </summary>
        public Action<ShopItemInfo> PurchaseButtonClickedEvent;
        public Action<ShopItemInfo> CharacterDetailClickedEvent;

        public void Start()
        {
            purchaseByStarButton.OnOneClick(() => OnPurchaseButtonClicked());
            purchaseByBudgetButton.OnOneClick(() => OnPurchaseButtonClicked());
            charaDetailButton.OnOneClick(() => OnCharacterDetailClicked());
        }

        public void Set(ShopItemInfo info)
        {
            // A null item leaves the tile as it was.
            if (info == null) return;

            ItemInfo = info;
            
            titleText.text = Localize.I.Format("PurchaseItemTitleFormat", info.title, info.content.amount);
            descriptionText.text = info.description;
            amountText.text = info.pointResourceAmount.ToString();
            limit.Set(info);
            SwitchResourceType(info);
            ShowTimeLimit(info.EndAt);
            
            CreateIcon();
        }

        private void ShowTimeLimit(DateTime endAt)
        {
            // An end date more than a year away counts as no time limit and hides the label;
            // otherwise the date is formatted with the localized pattern.
            if(endAt > DateTime.Now.AddYears(1))
            {
                timeLimit.SetActive(false);
                return;
            }
            timeLimitText.text = endAt.ToString(Localize.I.Get("ShopItemIconTimeLimitFormat"));
        }

        private void SwitchResourceType(ShopItemInfo info)
        {
            GiftableType type;
            object resourceType;
            // Only the resourceType out value is used, and it is unboxed as PointResourceType.
            Model.GiftableTypeHelper.Parse(info.pointResourceType, out type, out resourceType);

            var ptype = (PointResourceType) resourceType;

            SwitchResourceTypeIcon(ptype);
            
            // For Star and PocketMoney, exactly one of that currency's enabled and disabled
            // buttons shows, chosen by IsPurchaseLimit; any other type shows none of the four.
            SwitchPurchaseButton(info.IsPurchaseLimit(),ptype);
            SwitchDisablePurchaseButton(info.IsPurchaseLimit(),ptype);
        }

        private void SwitchResourceTypeIcon(PointResourceType type)
        {
            pointResourceStar.gameObject.SetActive(type == PointResourceType.Star);
            pointResourceBudget.gameObject.SetActive(type == PointResourceType.PocketMoney);
        }

        private void SwitchPurchaseButton(bool isPurchaseLimit, PointResourceType type)
        {
            purchaseByStarButton.gameObject.SetActive(!isPurchaseLimit && type == PointResourceType.Star);
            purchaseByBudgetButton.gameObject.SetActive(!isPurchaseLimit && type == PointResourceType.PocketMoney);
        }
    
        private void SwitchDisablePurchaseButton(bool isPurchaseLimit, PointResourceType type)
        {
            disablePurchaseByStarButton.gameObject.SetActive(isPurchaseLimit && type == PointResourceType.Star);
            disablePurchaseByBudgetButton.gameObject.SetActive(isPurchaseLimit && type == PointResourceType.PocketMoney);
        }

        private void CreateIcon()
        {
            var content = ItemInfo.content;
            // Only gift types starting with "Character" get the detail button.
            var isChara = content.giftableType.StartsWith("Character");

            giftIcon.GetContent<GiftableObjectIcon>().SetGiftItem(content.giftableType, content.giftableId);
            charaDetailButton.gameObject.SetActive(isChara);
            
        }
        
        private void OnPurchaseButtonClicked()
        {
            // The limit is checked again here, so a click on an item at its limit is dropped even
            // if the enabled button is showing.
            if (ItemInfo == null || ItemInfo.IsPurchaseLimit()) return;

            if (PurchaseButtonClickedEvent != null)
                PurchaseButtonClickedEvent(ItemInfo);
        }



        private void OnCharacterDetailClicked()
        {
            // A click before Set has run is ignored.
            if (ItemInfo == null) return;

            if (CharacterDetailClickedEvent != null)
                CharacterDetailClickedEvent(ItemInfo);
        }
    }
}

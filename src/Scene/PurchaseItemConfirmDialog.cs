/*
 * Confirms spending stars on a shop item and then runs the purchase. Show takes a
 * PurchaseItemConfirmData from TempDataManager.DialogData and passes it to Set, which stores it in
 * Data and fills the texts. Confirming calls Validate, which either hands off to the star-shortage
 * warning or sends the purchase request. On success, the owned count of the bought item is
 * recomputed from Player data and shown in PurchaseItemResultDialog. This dialog closes on every
 * outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class PurchaseItemConfirmDialog : DialogBase<PurchaseItemConfirmDialog>
    {
        [SerializeField]
        private Text requireStarText;
        [SerializeField]
        private Text purchaseConfirm;
        [SerializeField]
        private Text possessionItemsText;
        [SerializeField]
        private Text possessionStarsText;
        [SerializeField]
        private Button cancelButton;
        [SerializeField]
        private Button confirmButton;

        /// <summary>
        /// requiredStar and possessionStar drive the shortage check, and itemInfo supplies the shop
        /// id for the request plus the gift type and id used afterwards to count owned items.
        /// </summary>
        public class PurchaseItemConfirmData
        {
            public int requiredStar;
            public int possessionStar;
            public string name;
            public int possessionItem;
            public ShopItemInfo itemInfo;
        }

        private void Start()
        {
            cancelButton.OnOneClick(() => { Close(); });
            confirmButton.OnOneClick(() => { Validate(); });
        }

        public void Set(PurchaseItemConfirmData data)
        {
            Data = data;

            requireStarText.text = Localize.I.Format(
                "PurchaseItemConfirmBody", data.requiredStar, data.name);
            purchaseConfirm.text = Localize.I.Format("PurchaseItemConfirmBody2", data.requiredStar, data.name);
            possessionItemsText.text = data.possessionItem.ToString();
            // Stars above 999999 are capped only on screen, so 1000000 shows as "999999+" while
            // Data keeps the real value for Validate.
            possessionStarsText.text = data.possessionStar <= 999999 ?
                data.possessionStar.ToString() : 999999.ToString() + "+";
        }

        private void Validate()
        {
            // Compares the star counts captured when Set ran; the warning gets its data through
            // the same TempDataManager slot that Show reads.
            if (Data.possessionStar < Data.requiredStar)
            {
                TempDataManager.DialogData.data = new ShortageStarWarningDialog.ShortageStarWarningData
                {
                    required = Data.requiredStar,
                    possession = Data.possessionStar
                };
                ShortageStarWarningDialog.Open();
                Close();
            }
            else
            {
                Request();
            }
        }

        private void Request()
        {
            var itemIds = new []{Data.itemInfo.id.ToString()};
            
            // The purchase and a shop product fetch go to NetworkManager as one task list, and
            // caching is turned off on the fetch so it asks the server again.
            var shopPurchaseTask = new Network.ShopProductsPurchaseTask(itemIds);
            var shopGetTask = new Network.ShopProductsTask();
            shopGetTask.CacheEnabled = false;
            var taskList = new List<Network.ApiTask> {shopPurchaseTask, shopGetTask};

            var taskListInfo = new NetworkManager.TaskListInfo(taskList);
            taskListInfo.OnSuccess += () =>
            {
                int itemHave = 0;

                switch(Data.itemInfo.content.giftableType)
                {
                    case "Character":
                        itemHave = Player.Character.Get.characters.Count(a => a.characterId == Data.itemInfo.content.giftableId);
                        break;
                    default:
                        // Non-character types are matched by the text after the last ':', e.g.
                        // "X:GachaTicket" gives "GachaTicket", which must name an ItemType member
                        // because Enum.Parse throws otherwise.
                        var itemTypeName = Data.itemInfo.content.giftableType.Split(':').LastOrDefault();
                        var itemTypeEnum = (ItemType) Enum.Parse(typeof(ItemType), itemTypeName);

                        var item =
                            Player.Item.Get.items.Find(
                                a => a.itemId == Data.itemInfo.content.giftableId && a.itemType == itemTypeEnum);

                        // List.Find returns null when the player holds none of the item, and that
                        // case is shown as 0.
                        itemHave = item == null ? 0 : item.amount;
                        break;
                }
              
                // The star count is read from Player.User when the request succeeds, not taken
                // from Data.
                var arg = new PurchaseItemResultDialog.Argument
                {
                    possessionStar =  Player.User.Get.user.Star,
                    name = Data.name,
                    possessionItem = itemHave
                };
                
                PurchaseItemResultDialog.Open(arg);
                Close();
            };
            taskListInfo.OnError += response =>
            {
                Close();
                // The error codes handled are the ones listed by ExchangeItemConfirmDialog.
                NetworkManager.ShowApiErrorDialog(response, ExchangeItemConfirmDialog.HandlingErrorCodes);
            };
            NetworkManager.I.Connect(taskListInfo);
        }

        public override void Show()
        {
            var argument = TempDataManager.DialogData.data as PurchaseItemConfirmData;

            // If the slot holds missing or wrongly typed data, Set is skipped and the texts stay
            // unchanged.
            if (argument == null) return;

            Set(argument);
        }

        public PurchaseItemConfirmData Data { get; set; }

    }
}

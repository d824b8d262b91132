/*
 * Lists the shop products paid in pocket money in a grid, filtered by the selected tab, and opens
 * a confirm, error or character detail screen from each entry. Start wires the four tab buttons
 * and polls the player's shop data every frame; when a new product list arrives it keeps only
 * pocket-money products in productList and re-applies the current tab. SwitchTabMode sets the
 * toggles and the header and calls OnChangeFilter, which filters productList and rebuilds the grid
 * through ShowProductList. Each icon calls back into Purchase or ShowDetail, and Purchase uses the
 * static CurrentItemCount, which PurchaseItemMode also calls.
 */
namespace Minerel.Scene
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Minerel.GUI;
    using Minerel.Manager;
    using Minerel.Model;
    using UniRx;
    using UniRx.Triggers;
    using UnityEngine;
    using UnityEngine.UI;

    public class ExchangeItemMode : MonoBehaviour
    {
        /// <summary>
        /// Tab whose filter is on screen; it starts as All and survives data refreshes, so a
        /// refresh re-applies the same tab.
        /// </summary>
        private TabMode currentTabMode;
        [SerializeField]
        private ShopScene scene;
        [SerializeField]
        private OmniButton allTab;
        [SerializeField]
        private Button allButton;
        [SerializeField]
        private OmniButton itemTab;
        [SerializeField]
        private Button itemButton;
        [SerializeField]
        private OmniButton charaTab;
        [SerializeField]
        private Button charaButton;
        [SerializeField]
        private OmniButton awakeningTab;
        [SerializeField]
        private Button awakeningButton;
        [SerializeField]
        private GridViewController gridViewController;
        [SerializeField]
        private ShopScene view;
        [SerializeField]
        private GameObject availableGroup;
        [SerializeField]
        private GameObject unavailableGroup;
        [SerializeField]
        private Text listHeaderText;
        [SerializeField]
        private GameObject purchaseItemIconPrefab;
        [SerializeField]
        private string titleKey;
        /// <summary>
        /// Pocket-money products from the latest shop data; stays null until the first shop data
        /// arrives, and OnChangeFilter does nothing while it is null.
        /// </summary>
        private List<ShopItemInfo> productList;
        /// <summary>
        /// Localization key of the list header for each tab; SwitchTabMode indexes it directly, so
        /// every TabMode member needs an entry here or the lookup throws.
        /// </summary>
        private static Dictionary<TabMode, string> headerTexts = new Dictionary<TabMode, string>() { { TabMode.All, "ExchangeItemHeaderAll" }, { TabMode.Item, "ExchangeItemHeaderItem" }, { TabMode.AwakeningMaterial, "ExchangeItemHeaderAwakening" }, { TabMode.Character, "ExchangeItemHeaderCharacter" } };

        private void Start()
        {
            this.allButton.OnOneClick(delegate {
                this.SwitchTabMode(TabMode.All);
            });
            this.itemButton.OnOneClick(delegate {
                this.SwitchTabMode(TabMode.Item);
            });
            this.charaButton.OnOneClick(delegate {
                this.SwitchTabMode(TabMode.Character);
            });
            this.awakeningButton.OnOneClick(delegate {
                this.SwitchTabMode(TabMode.AwakeningMaterial);
            });
            this.currentTabMode = TabMode.All;
            // Polls each frame but skips frames until shop data exists; DistinctUntilChanged uses
            // default equality, which for a List is reference equality, so only a new list object
            // triggers a refilter, not changes inside the same list.
            this.UpdateAsObservable().Where<UniRx.Unit>(_ => !(Player.ShopItem.IsNull())).Select<UniRx.Unit, List<ShopItemInfo>>(_ => Player.ShopItem.Get.shopProducts).DistinctUntilChanged<List<ShopItemInfo>>().Subscribe<List<ShopItemInfo>>(list => {
                // Exact, case-sensitive match on the price resource, so products priced in other
                // resources never reach this mode.
                this.productList = (from a in list
                    where a.pointResourceType.Equals("PointResource::PocketMoney")
                    select a).ToList<ShopItemInfo>();
                // The mode is unchanged here, so the grid is rebuilt with the new data without the
                // tab sound.
                this.SwitchTabMode(this.currentTabMode);
            });
        }

        private void OnEnable()
        {
            // Runs on every enable, so the shared scene title is reset each time this mode is
            // shown.
            this.scene.SetTitle(this.titleKey);
        }

        private void ShowProductList(List<ShopItemInfo> list)
        {
            // The empty-state group follows the filtered list, and the old nodes are deleted
            // before adding, so each call replaces the grid's contents instead of appending.
            this.unavailableGroup.SetActive(!list.Any<ShopItemInfo>());
            this.gridViewController.DeleteAllNode();
            using (List<ShopItemInfo>.Enumerator enumerator = list.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ShopItemInfo current = enumerator.Current;
                    // Icons are created without a parent; AddNode is what places them in the grid.
                    GameObject item = GameObjectUtil.Instantiate(this.purchaseItemIconPrefab, null, null);
                    PurchaseItemIcon component = item.GetComponent<PurchaseItemIcon>();
                    component.Set(current);
                    // Both icon callbacks point back to this mode, so a purchase or detail request
                    // from any entry comes here.
                    component.PurchaseButtonClickedEvent = new Action<ShopItemInfo>(this.Purchase);
                    component.CharacterDetailClickedEvent = new Action<ShopItemInfo>(this.ShowDetail);
                    this.gridViewController.AddNode(item, null);
                }
            }
        }

        public void Purchase(ShopItemInfo purchaseItem)
        {
            User user = Player.User.Get.user;
            if (purchaseItem != null)
            {
                // Character rewards are refused once the owned count reaches capacity, e.g. 50
                // owned with capacity 50 gives the CharacterOver dialog, while 49 owned gives the
                // confirm dialog.
                if (!(purchaseItem.content.giftableType.StartsWith("Character") && (Player.Character.Get.characters.Count >= user.characterCapacity)))
                {
                    ExchangeItemConfirmDialog.ExchangeItemConfirmData data1 = new ExchangeItemConfirmDialog.ExchangeItemConfirmData();
                    data1.requiredMoney = purchaseItem.pointResourceAmount;
                    data1.possessionMoney = Player.User.Get.user.pocketMoney;
                    data1.name = purchaseItem.title;
                    // Shows how many of this reward the player already owns, counted by
                    // CurrentItemCount.
                    data1.possessionItem = CurrentItemCount(purchaseItem);
                    data1.itemInfo = purchaseItem;
                    ExchangeItemConfirmDialog.ExchangeItemConfirmData data = data1;
                    // The data is stored in TempDataManager before Open, so it is already in place
                    // when the dialog opens.
                    TempDataManager.DialogData.data = data;
                    DialogBase<ExchangeItemConfirmDialog>.Open();
                }
                else
                {
                    GiftReceivedDialog.GiftReceivedDialogData data2 = new GiftReceivedDialog.GiftReceivedDialogData();
                    data2.errorType = GiftReceivedDialog.GiftReceivedDialogData.ErrorType.CharacterOver;
                    GiftReceivedDialog.GiftReceivedDialogData data = data2;
                    TempDataManager.DialogData.data = data;
                    DialogBase<GiftReceivedDialog>.Open();
                }
            }
        }

        /// <summary>
        /// Counts how much of a product's reward the player holds: for a character, owned
        /// characters with the same id, duplicates included; for an item, the amount of the first
        /// item matching both id and type, or 0 if none; for a point resource, the user's current
        /// amount. Any other type logs an error and returns 0.
        /// </summary>
        public static int CurrentItemCount(ShopItemInfo purchaseItem)
        {
            int num = 0;
            GiftableType type;
            object obj2;
            // Parse splits the type string into a GiftableType and an extra value; for Item and
            // PointResource that value is unboxed as int, so it must hold a boxed int in those
            // cases.
            Model.GiftableTypeHelper.Parse(purchaseItem.content.giftableType, out type, out obj2);
            switch (type)
            {
                case GiftableType.Character:
                    num = Player.Character.Get.characters.Count<Character>(a => (a.characterId == purchaseItem.content.giftableId));
                    break;

                case GiftableType.Item:
                {
                    ItemType itemTypeEnum = (ItemType) ((int) obj2);
                    Item item = Player.Item.Get.items.Find(b => ((b.itemId == purchaseItem.content.giftableId) && (b.itemType == itemTypeEnum)));
                    num = (item == null) ? 0 : item.amount;
                    break;
                }
                case GiftableType.PointResource:
                    num = PointResource.CurrentAmount((PointResourceType) ((int) obj2), Player.User.Get.user);
                    break;

                default:
                    Debug.LogError("ExchangeItemMode: typeString is not match.");
                    break;
            }
            return num;
        }

        /// <summary>
        /// Opens character detail only for a non-null product with non-null content whose type
        /// starts with "Character"; any other input does nothing.
        /// </summary>
        public void ShowDetail(ShopItemInfo characterInfo)
        {
            if (characterInfo != null)
            {
                if (characterInfo.content != null)
                {
                    if (characterInfo.content.giftableType.StartsWith("Character"))
                    {
                        CharacterDetailScene.Argument data = new CharacterDetailScene.Argument();
                        // Builds a fresh character from master data at the product's listed level,
                        // not the player's own copy.
                        data.character = Master.Character.CreateCharacterByCharacterId(characterInfo.content.giftableId, characterInfo.content.characterLevel);
                        data.displayMode = CharacterDetailScene.DisplayMode.ShopCharacter;
                        data.startTabMode = CharacterDetailScene.TabMode.Status;
                        CharacterDetailScene.Argument data2 = data;
                        // Opened with SceneOption.Additive, passing the shop-character display
                        // mode and the status tab.
                        SceneBase<CharacterDetailScene, CharacterDetailScene.Argument>.ChangeScene(data2, SceneOption.Additive);
                    }
                }
            }
        }

        /// <summary>
        /// The tab sound plays only when the mode actually changes, so re-clicking the active tab
        /// or a data refresh re-filters silently.
        /// </summary>
        private void SwitchTabMode(TabMode nextMode)
        {
            if (nextMode != this.currentTabMode)
            {
                Se.SwitchTab("se_001");
            }
            this.currentTabMode = nextMode;
            this.SwitchTabButtonState(this.currentTabMode);
            this.OnChangeFilter(this.currentTabMode);
            this.listHeaderText.text = NonMonoSingleton<Localize>.I.Get(headerTexts[this.currentTabMode]);
        }

        private void SwitchTabButtonState(TabMode nextMode)
        {
            // Exactly one toggle is on, the one matching nextMode.
            this.allTab.SwitchToggle(nextMode == TabMode.All);
            this.itemTab.SwitchToggle(nextMode == TabMode.Item);
            this.charaTab.SwitchToggle(nextMode == TabMode.Character);
            this.awakeningTab.SwitchToggle(nextMode == TabMode.AwakeningMaterial);
        }

        private void OnChangeFilter(TabMode tabMode)
        {
            if (this.productList != null)
            {
                this.currentTabMode = tabMode;
                List<ShopItemInfo> result = null;
                List<ShopItemInfo> unmatchedList = null;
                // The predicate is looked up by the enum member's name, e.g. "AwakeningMaterial",
                // so renaming a member changes the filter key; the unmatched list is discarded.
                PurchaseItemFilter.Filter(this.productList, PurchaseItemFilter.GetAmbiguousPredicate(tabMode.ToString()), out result, out unmatchedList);
                this.ShowProductList(result);
            }
        }

        /// <summary>
        /// Member names double as filter keys in OnChangeFilter and must match the keys in
        /// headerTexts.
        /// </summary>
        public enum TabMode
        {
            All,
            Item,
            AwakeningMaterial,
            Character
        }
    }
}

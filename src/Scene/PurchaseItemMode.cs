/*
 * Lists the shop products bought with stars in a grid, filtered by an All, Item or Character tab,
 * and opens a confirm, error or character detail screen from each entry. Start wires the three tab
 * buttons and polls the player's shop data each frame, keeping only star-priced products in
 * productList whenever a new list object arrives. SwitchTabMode sets toggles and header and calls
 * OnChangeFilter, which filters productList and rebuilds the grid through ShowProductList. Owned
 * counts come from ExchangeItemMode.CurrentItemCount.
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

    public class PurchaseItemMode : MonoBehaviour
    {
        /// <summary>
        /// Selected tab; starts as All and is kept across data refreshes so a refresh re-applies
        /// it.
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
        /// Star-priced products from the latest shop data; null until data arrives, and filtering
        /// is skipped while null.
        /// </summary>
        private List<ShopItemInfo> productList;
        /// <summary>
        /// Header localization key per tab; SwitchTabMode indexes it directly, so each TabMode
        /// member needs an entry.
        /// </summary>
        private static Dictionary<TabMode, string> headerTexts = new Dictionary<TabMode, string>() { { TabMode.All, "PurchaseItemHeaderAll" }, { TabMode.Item, "PurchaseItemHeaderItem" }, { TabMode.Character, "PurchaseItemHeaderCharacter" } };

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
            this.currentTabMode = TabMode.All;
            // DistinctUntilChanged compares list references, so only a new list object refilters,
            // not edits inside the same list.
            this.UpdateAsObservable().Where<UniRx.Unit>(_ => !(Player.ShopItem.IsNull())).Select<UniRx.Unit, List<ShopItemInfo>>(_ => Player.ShopItem.Get.shopProducts).DistinctUntilChanged<List<ShopItemInfo>>().Subscribe<List<ShopItemInfo>>(list => {
                // Exact, case-sensitive match on the price resource; products priced in other
                // resources are dropped.
                this.productList = (from a in list
                    where a.pointResourceType.Equals("PointResource::Star")
                    select a).ToList<ShopItemInfo>();
                // Same mode, so no tab sound; this only rebuilds the grid with the new data.
                this.SwitchTabMode(this.currentTabMode);
            });
        }

        private void OnEnable()
        {
            this.scene.SetTitle(this.titleKey);
        }

        private void ShowProductList(List<ShopItemInfo> list)
        {
            // Empty state follows the filtered list; nodes are cleared before adding, so the grid
            // is replaced, not appended to.
            this.unavailableGroup.SetActive(!list.Any<ShopItemInfo>());
            this.gridViewController.DeleteAllNode();
            using (List<ShopItemInfo>.Enumerator enumerator = list.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ShopItemInfo current = enumerator.Current;
                    GameObject item = GameObjectUtil.Instantiate(this.purchaseItemIconPrefab, null, null);
                    PurchaseItemIcon component = item.GetComponent<PurchaseItemIcon>();
                    component.Set(current);
                    // Both icon callbacks route back to this mode.
                    component.PurchaseButtonClickedEvent = new Action<ShopItemInfo>(this.Purchase);
                    component.CharacterDetailClickedEvent = new Action<ShopItemInfo>(this.ShowDetail);
                    this.gridViewController.AddNode(item, null);
                }
            }
        }

        /// <summary>
        /// Replaces productList without filtering or rebuilding the grid; only the empty-state
        /// group is updated, shown when the count is zero.
        /// </summary>
        private void Set(List<ShopItemInfo> list)
        {
            this.productList = list;
            this.unavailableGroup.SetActive(this.productList.Count <= 0);
        }

        public void Purchase(ShopItemInfo purchaseItem)
        {
            if (purchaseItem == null)
            {
                return;
            }
            // Character rewards are refused once owned characters reach capacity, e.g. 30 owned
            // with capacity 30 opens the CharacterOver dialog.
            if (purchaseItem.content.giftableType.StartsWith("Character") && (Player.Character.Get.characters.Count >= Player.User.Get.user.characterCapacity))
            {
                GiftReceivedDialog.GiftReceivedDialogData data1 = new GiftReceivedDialog.GiftReceivedDialogData();
                data1.errorType = GiftReceivedDialog.GiftReceivedDialogData.ErrorType.CharacterOver;
                GiftReceivedDialog.GiftReceivedDialogData data = data1;
                TempDataManager.DialogData.data = data;
                DialogBase<GiftReceivedDialog>.Open();
                return;
            }
            PurchaseItemConfirmDialog.PurchaseItemConfirmData data2 = new PurchaseItemConfirmDialog.PurchaseItemConfirmData();
            // The price is cast to int for the dialog's star field.
            data2.requiredStar = (int) purchaseItem.pointResourceAmount;
            data2.possessionStar = Player.User.Get.user.Star;
            data2.name = purchaseItem.title;
            data2.possessionItem = ExchangeItemMode.CurrentItemCount(purchaseItem);
            data2.itemInfo = purchaseItem;
            PurchaseItemConfirmDialog.PurchaseItemConfirmData confirmData = data2;
            // Stored before Open so the data is in place when the dialog opens.
            TempDataManager.DialogData.data = confirmData;
            DialogBase<PurchaseItemConfirmDialog>.Open();
        }

        /// <summary>
        /// Only a non-null product with non-null content whose type starts with "Character" opens
        /// detail; anything else does nothing.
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
                        // The character is built from master data at the product's listed level.
                        data.character = Master.Character.CreateCharacterByCharacterId(characterInfo.content.giftableId, characterInfo.content.characterLevel);
                        data.displayMode = CharacterDetailScene.DisplayMode.ShopCharacter;
                        data.startTabMode = CharacterDetailScene.TabMode.Status;
                        CharacterDetailScene.Argument data2 = data;
                        SceneBase<CharacterDetailScene, CharacterDetailScene.Argument>.ChangeScene(data2, SceneOption.Additive);
                    }
                }
            }
        }

        /// <summary>
        /// The sound plays only on a real change; re-clicking the active tab or a refresh stays
        /// silent.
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
            this.allTab.SwitchToggle(nextMode == TabMode.All);
            this.itemTab.SwitchToggle(nextMode == TabMode.Item);
            this.charaTab.SwitchToggle(nextMode == TabMode.Character);
        }

        private void OnChangeFilter(TabMode tabMode)
        {
            if (this.productList != null)
            {
                this.currentTabMode = tabMode;
                List<ShopItemInfo> result = null;
                List<ShopItemInfo> unmatchedList = null;
                // The enum name is the predicate key, e.g. "Character"; the unmatched list is
                // discarded.
                PurchaseItemFilter.Filter(this.productList, PurchaseItemFilter.GetAmbiguousPredicate(tabMode.ToString()), out result, out unmatchedList);
                this.ShowProductList(result);
            }
        }

        /// <summary>
        /// Member names are used as filter keys and must match the keys in headerTexts.
        /// </summary>
        public enum TabMode
        {
            All,
            Item,
            Character
        }
    }
}

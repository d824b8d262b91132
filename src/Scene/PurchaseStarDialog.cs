/*
 * Shows the star shop as a dialog. Show waits for the store to initialize and fetches products; a
 * per-frame watch in Start then sees a new non-empty product collection and requests its details,
 * and the reply fills the grid through Set. A purchase first passes an optional package-detail
 * confirmation. Users at or under the adult age cap also see an under-age warning with their
 * remaining monthly budget before ShopManager is asked to buy. Each stage assigns its own handlers
 * to ShopManager's events, and isPurchasing blocks overlapping purchases until success or Hide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Dialog;
using Minerel.Iap;
using Minerel.Manager;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class PurchaseStarDialog : DialogBase<PurchaseStarDialog>
    {
        /// <summary>
        /// Age caps and monthly limits copied from the first two agePricePairs entries in Set;
        /// BillingLimit and CheckUserAge read them, so Set has to run before either is used.
        /// </summary>
        private int RestrictedAge;
        private int AdultAge;
        private int RestrictedBillingLimit;
        private int NonAdultBillingLimit;

        [SerializeField] private Button settlementActButton;
        [SerializeField] private Button commercialActButton;
        [SerializeField] private Button closeButton;

        [SerializeField] private Text possessionStarsText;
        [SerializeField] private GridViewController gridViewController;
        [SerializeField] private GameObject availableGroup;
        [SerializeField] private GameObject unavailableGroup;

        [SerializeField] private GameObject starItemNormalPrefab;
        [SerializeField] private GameObject starItemPackageDealPrefab;

        /// <summary>
        /// Set in Purchase and cleared on purchase success or in Hide; while true, both
        /// OnClickPurchaseButton and Purchase return without acting.
        /// </summary>
        private bool isPurchasing = false;

        private void Start()
        {
            settlementActButton.OnOneClick(() =>
            {

                string path = string.Empty;
                path = "settlement_act_android.html";
                
                var argument = new Dictionary<string, string>
                {
                    {"title", Localize.I.Get("SettlementActTitle")},
                    {"path", path}
                };
                HelpWebViewDialog.Open(argument);
            });

            commercialActButton.OnOneClick(() =>
            {

                var path = string.Empty;
                path = "commercial_act_android.html";
                
                var argument = new Dictionary<string, string>
                {
                    {"title", Localize.I.Get("CommercialActTitle")},
                    {"path", path}
                };
                HelpWebViewDialog.Open(argument);
            });

            closeButton.OnOneClick(() => { Close(); });

            // Updates the star count only when Player.User yields a different user object, and
            // skips frames where there is no user yet.
            this.UpdateAsObservable()
                .Where(_ => !Player.User.IsNull())
                .Select(_ => Player.User.Get.user)
                .DistinctUntilChanged()
                .Subscribe(user => { possessionStarsText.text = user.StarText; });

            // Polls every frame once the store is initialized; DistinctUntilChanged compares the
            // whole product collection by its default equality, so the request below runs once per
            // distinct non-empty collection, not once per frame.
            this.UpdateAsObservable()
                .Where(_ => ShopManager.I.isStoreInitialized)
                .Select(_ => ShopManager.I.GetProducts())
                .Where(a => a != null && a.Any())
                .DistinctUntilChanged(a => a)
                .Subscribe(a =>
                {
                    // Both callbacks hide this same loading handler; on error the grid keeps
                    // whatever it showed before.
                    var loading = ModalScreenManager.I.GetLoadingHandler();

                    ShopManager.I.ReceiveErrorEvent = error =>
                    {
                        loading.Hide();
                    };

                    ShopManager.I.ProductsReceivedEvent =
                        products =>
                        {
                            // すべてのスターを追加する
                            loading.Hide();
                            StartCoroutine(loading.WaitForHidden());
                            Set(products);
                        };

                    loading.Show(LoadingScreen.ScreenType.Transparent);
                    ShopManager.I.RequestProducts(a);
                });
        }

        private void Set(List<IapProduct> products)
        {
            RestrictedAge = SharedConstants.I.iapRails.agePricePairs[0].ageCap;
            AdultAge = SharedConstants.I.iapRails.agePricePairs[1].ageCap;
            RestrictedBillingLimit = SharedConstants.I.iapRails.agePricePairs[0].limitPrice;
            NonAdultBillingLimit = SharedConstants.I.iapRails.agePricePairs[1].limitPrice;

            gridViewController.DeleteAllNode(); //再利用時にGridが初期化されていなかったため

            var age = TimeUtil.GetAge(BirthdayManager.GetBirthday());
            int billingLimit = BillingLimit(age);

            // A totalCount of 0 means no stock limit; otherwise at least one unit must remain,
            // e.g. totalCount 3 with boughtCount 3 is dropped.
            var productsList = products.Where(a =>
                a.totalCount == 0 || a.totalCount - a.boughtCount > 0).ToList();

            //セール
            var list = productsList.Where(a => a.displaySaleIcon).ToList();
            // For each quantity offered on sale, the non-sale products of that quantity are
            // removed, e.g. a sale and a regular 100-star product leave only the sale one, while a
            // regular 50-star product stays.
            foreach (var sale in list.Select(a => a.quantity))
            {
                productsList.RemoveAll(a => a.quantity == sale && !a.displaySaleIcon);
            }

            // Largest quantity first; package deals use their own prefab, and each item gets the
            // age-based limit and sends its button back to OnClickPurchaseButton.
            foreach (var info in productsList.OrderByDescending(a => a.quantity))
            {
                var obj = GameObjectUtil.Instantiate(info.isPackageDeal ? starItemPackageDealPrefab : starItemNormalPrefab, null);
                var item = obj.GetComponent<PurchaseItemStar>();
                item.Set(info, billingLimit);
                gridViewController.AddNode(obj);
                item.OnPurchaseButtonClicked = OnClickPurchaseButton;
            }

            // グリッドビューの中身が空の場合はUnavailableを表示する。
            var any = productsList.Count > 0;
            availableGroup.SetActive(any);
            unavailableGroup.SetActive(!any);

            ShopManager.I.CheckConsumedTransactions();
        }

        /// <summary>
        /// Package deals must first be confirmed in ItemPackageDetailDialog, and only a true result
        /// goes on to the age check; other products go straight to it.
        /// </summary>
        public void OnClickPurchaseButton(IapProduct item)
        {
            if (isPurchasing)
            {
                return;
            }
            
            Debug.Log("[PurchaseStarDialog] OnClickPurchaseButton " + item.productId);

            if (item.isPackageDeal)
            {
               var arg = new ItemPackageDetailDialog.Argument
               {
                   itemModel = item
               };
               ItemPackageDetailDialog.OpenAsObservable(arg).Subscribe(
                   (a) =>
                   {
                       if(a){
                           CheckUserAge(item);
                       }
                   });
            }
            else
            {
                CheckUserAge(item);
            }
        }

        public void CheckUserAge(IapProduct item)
        {
            Debug.Log(
                "[PurchaseStarDialog] CheckUserAge " + item.productId +
                "  age=" + TimeUtil.GetAge(BirthdayManager.GetBirthday()));

            var age = TimeUtil.GetAge(BirthdayManager.GetBirthday());
            if (age <= AdultAge)
            {
                //未成年者の場合は警告を出す
                var arg = new UnderAgeWarningDialog.Argument
                {
                    balance = Math.Max( BillingLimit(age) - Player.User.Get.user.monthlyBilling, 0)
                };

                // The warning gets the remaining monthly budget, BillingLimit minus monthlyBilling
                // floored at zero (limit 5000 with 6000 billed gives 0); this dialog closes right
                // after opening it, and Purchase runs only if the warning returns true.
                UnderAgeWarningDialog.OpenAsObservable(arg).Subscribe(
                    (a) =>
                    {
                        if (a)
                        {
                            Purchase(item);
                        }
                            
                    });

                Close();
            }
            else
            {
                //成人の場合は直にPurchase
                Purchase(item);
            }
        }

        /// <summary>
        /// Assigns success and error handlers on ShopManager, then starts the store purchase;
        /// success refetches the product list and clears isPurchasing, while an error closes the
        /// dialog.
        /// </summary>
        public void Purchase(IapProduct item)
        {
            if (isPurchasing)
            {
                return;
            }

            isPurchasing = true;

            Debug.Log("[PurchaseStarDialog] Purchase " + item.productId);
            ShopManager.I.ReceiveErrorEvent = error =>
            {
                Close();
            };

            ShopManager.I.PurchaseSuccessEvent = product =>
            {
                // アイテムリストの取得
                ShopManager.I.FetchProducts();
                isPurchasing = false;
            };

            ShopManager.I.Purchase(item.productId);
        }

        /// <summary>
        /// Picks the monthly cap for an age from the tiers read in Set, e.g. with caps 15 and 19,
        /// age 12 gets RestrictedBillingLimit, 17 gets NonAdultBillingLimit, and 20 gets
        /// Int32.MaxValue, which acts as no limit.
        /// </summary>
        public int BillingLimit(int age)
        {
            if (age <= RestrictedAge)
            {
                return RestrictedBillingLimit;
            }
            else if (age <= AdultAge)
            {
                return NonAdultBillingLimit;
            }
            else
            {
                return Int32.MaxValue;
            }
        }

        public override void Show()
        {
            possessionStarsText.text = Player.User.Get.user.StarText;
            StartCoroutine(RequestAfterInitialize());
        }

        /// <summary>
        /// Keeps the loading overlay up while waiting frame by frame for the store; an error
        /// reported before initialization ends the wait without fetching, and leaving the using
        /// block disposes the loading handler either way.
        /// </summary>
        IEnumerator RequestAfterInitialize()
        {
            using (var loading = ModalScreenManager.I.GetLoadingHandler())
            {
                loading.Show(LoadingScreen.ScreenType.Transparent);

                bool error = false;

                ShopManager.I.ReceiveErrorEvent = _ =>
                {
                    error = true;
                };

                while (!ShopManager.I.isStoreInitialized)
                {
                    if (error)
                    {
                        yield break;
                    }

                    yield return null;
                }

                ShopManager.I.FetchProducts();
            }
        }

        /// <summary>
        /// Clearing isPurchasing here lets a reopened dialog accept purchases again.
        /// </summary>
        public override void Hide()
        {
            isPurchasing = false;
        }

        public override void Load()
        {
        }

        public override void Unload()
        {
        }
    }
}

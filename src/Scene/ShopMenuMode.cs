/*
 * Shop menu panel. Some of its buttons open dialogs directly: star purchase, capacity extension,
 * act recovery, purchase history and age limit info. The item purchase and money exchange buttons
 * instead raise OnViewModeChange so a listener can switch the shop view. OnEnable sets the scene
 * title from the serialized titleKey each time the panel is enabled.
 */
using System;
using Minerel.GUI;
using Minerel.Scene.MainStory;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;

namespace Minerel.Scene
{
    public class ShopMenuMode : MonoBehaviour
    {
        [SerializeField] ShopScene scene = default;
        [SerializeField] Button purchaseStar = default;
        [SerializeField] Button purchaseCapacity = default;
        [SerializeField] Button purchaseAct = default;
        [SerializeField] Button purchaseItem = default;
        [SerializeField] Button purchaseMoney = default;
        [SerializeField] Button purchaseHistory = default;
        [SerializeField] Button ageLimitationWarning = default;
        [SerializeField] string titleKey = default;

        /// <summary>
        /// Raised with the target view. The null-conditional invoke makes the click do nothing when
        /// no handler is attached.
        /// </summary>
        public event Action<ShopScene.ViewMode> OnViewModeChange;

        void Start()
        {
            purchaseStar.OnOneClick(() =>
            {
                DialogUtil.ShowPurchaseStarDialog();
            });

            //キャパ拡張

            purchaseCapacity.OnOneClick(() =>
            {
                // Same check as the capacity warning dialog: capacity equal to the shared maximum
                // shows an explanatory OK dialog, and any other value opens the extension confirm
                // dialog.
                if (SharedConstants.I.user.characterCapacity.max == Player.User.Get.user.characterCapacity)
                {
                    DialogUtil.showOkDialog(Localize.I.Get("CapacityExtensionLimitHeader"),
                                            Localize.I.Get("CapacityExtensionLimitBody"));
                }
                else
                {
                    CapacityExtensionConfirmDialog.Open();
                }
            });

            //ACT回復

            purchaseAct.OnOneClick( () =>
            {
                // The option reaches the dialog through TempDataManager.DialogData.data, so it is
                // stored before Open is called. isShortageMode is set to false here.
                var option =
                    new MainStoryActRecoveryConfirmDialog.ActRecoveryOption
                    {
                        isShortageMode = false,
                    };
                TempDataManager.DialogData.data = option;

                DialogBase<MainStoryActRecoveryConfirmDialog>.Open();
            });

            //アイテムを買う画面へ

            purchaseItem.OnOneClick(() =>
            {
                OnViewModeChange?.Invoke(ShopScene.ViewMode.PurchaseItem);
            });

            //スターと交換へ

            purchaseMoney.OnOneClick(() =>
            {
                OnViewModeChange?.Invoke(ShopScene.ViewMode.ExchangeMoney);
            });

            //購入履歴へ

            purchaseHistory.OnOneClick(() =>
            {
                DialogBase<PurchaseHistoryDialog>.Open();
            });

            //年齢制限情報へ

            ageLimitationWarning.OnOneClick(() =>
            {
                // No data is passed, because AgeLimitationWarningDialog fills itself in its own
                // Show from the birthday and monthly billing.
                DialogBase<AgeLimitationWarningDialog>.Open();
            }); 
        }

        void OnEnable()
        {
            scene.SetTitle(titleKey);
        }
    }
}

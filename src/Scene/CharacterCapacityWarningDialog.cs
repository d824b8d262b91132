/*
 * Dialog with four buttons that lead to capacity extension, the character list in level-up or sell
 * view, or simply close the dialog.
 */
using UnityEngine;
using Minerel.Tutorial;
using Minerel.Manager;
using Minerel.Scene;
using Minerel.Network;
using Minerel.GUI;
using UnityEngine.UI;
using UniRx;

namespace Minerel.Scene {
    public class CharacterCapacityWarningDialog : DialogBase<CharacterCapacityWarningDialog>
    {
        [SerializeField] private Button extendButton;
        [SerializeField] private Button synthesisButton;
        [SerializeField] private Button farewellButton;
        [SerializeField] private Button closeButton;

        void Start()
        {
            // キャパ拡張ダイアログへ遷移

            extendButton.OnOneClick(() =>
            {
                // When the user's capacity equals the shared maximum, an OK dialog explains the
                // limit and this dialog stays open. Otherwise the extension confirm dialog opens
                // and this one closes.
                if (SharedConstants.I.user.characterCapacity.max == Player.User.Get.user.characterCapacity)
                {
                    DialogUtil.showOkDialog(Localize.I.Get("CapacityExtensionLimitHeader"),
                                            Localize.I.Get("CapacityExtensionLimitBody"));
                }
                else
                {
                    CapacityExtensionConfirmDialog.Open();
                    Close();
                }
            });

            // キャラ強化画面へ遷移

            synthesisButton.OnOneClick(() =>
            {
                CharacterListScene.ChangeScene(CharacterListScene.ViewMode.Levelup);
                Close();
            });

            // 売却画面へ遷移

            farewellButton.OnOneClick(() =>
            {
                // Changes scene without calling Close on this dialog, unlike the level-up button.
                CharacterListScene.ChangeScene(CharacterListScene.ViewMode.Sell);
            });

            // ダイアログを閉じる

            closeButton.OnOneClick(() =>
            {
                Close();
            });
        }

    }
}

/*
 * Asks whether to set a character as the my-page favorite, showing its icon and a localized
 * message built from its names. On OK it sends a MypageUpdateTask through NetworkManager. On
 * success it updates the locally cached my-page data, closes with true and opens a one-button
 * result notice. On error it closes with false. OnOk reads the character that Show stored, so Show
 * must first have run with a non-null character.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Network;
using Minerel.Dialog;

namespace Minerel.Scene
{
    /// <summary>
    /// マイページのお気に入りキャラクター変更時のダイアログ;
    /// </summary>
    public class MyPageFavoriteSettingConfirmDialog : DialogBase<MyPageFavoriteSettingConfirmDialog, Character, bool>
    {
        Character argument;

        /// <summary>
        /// キャラクターアイコンを置く場所;
        /// </summary>
        [SerializeField]
        RectTransform characterIconLocator;

        /// <summary>
        /// キャラクターアイコン;
        /// </summary>
        [SerializeField]
        GameObject characterIconPrefab;

        /// <summary>
        /// ダイアログに表示するテキスト;
        /// </summary>
        [SerializeField]
        Text bodyText;

        /// <summary>
        /// はい;
        /// </summary>
        [SerializeField]
        Button okButton;

        /// <summary>
        /// いいえ;
        /// </summary>
        [SerializeField]
        Button cancelButton;

        void Start()
        {
            okButton.OnOneClick(() =>
            {
                OnOk();
            });

            cancelButton.OnOneClick(() =>
            {
                Close(false);
            });
        }

        public override void Show(Character arg)
        {
            // A null character returns before anything is stored or drawn, leaving argument unset.
            if (arg == null)
            {
                return;
            }

            argument = arg;
            var format = Localize.I.Format("MyPageFavoriteSettingConfirmMessage",
                argument.CharacterMaster.asKnownAs,
                argument.ProfileMaster.FullName);
            bodyText.text = format;

            // キャラクターアイコンを表示;
            var icon = GameObjectUtil.InstantiateWith<CharacterListItem>(characterIconPrefab, characterIconLocator, null);
            // When no icon is returned, it is simply not configured. On a returned icon, the
            // condition and position displays are hidden.
            if (icon != null)
            {
                icon.SetCharacter(argument);
                icon.SetConditionActive(false);
                icon.SetPositionActive(false);
            }
        }

        /// <summary>
        /// キャラクターをお気に入りとしてセットする通信を行う;
        /// </summary>
        void OnOk()
        {
            var task = new MypageUpdateTask();

            // The request sends the character's id, while the local cache below stores its
            // characterId; these are two separate fields of Character.
            task.Param.playerMypageCharacterId = argument.id;

            var info = new NetworkManager.TaskListInfo(task);

            info.OnSuccess += () =>
            {
                // The cache is updated only when my-page data is present.
                if (!Player.Mypage.IsNull())
                {
                    Player.Mypage.Get.mypage.playerMypageCharacterId = argument.characterId;
                }

                // This dialog closes before the result notice opens.
                Close(true);

                // A null cancelButton makes OkCancelDialog hide Cancel, leaving a single white OK
                // button.
                var resultArgument = new OkCancelDialog.Argument()
                {
                    title = Localize.I.Get("MypageFavoriteSettingResultTitle"),
                    description = Localize.I.Get("MypageFavoriteSettingResultText"),
                    okButton = new OkCancelDialog.ButtonParameter()
                    {
                        color = OkCancelDialog.ButtonColor.White,
                        text = Localize.I.Get("Ok"),
                    },
                    cancelButton = null,
                };
                OkCancelDialog.Open(resultArgument);
            };

            info.OnError += (result) =>
            {
                // An error only closes with false; the local my-page cache is left untouched.
                Close(false);
            };

            PersistentSingleton<NetworkManager>.I.Connect(info);
        }

        public override void OnBackEvent()
        {
            Close(false);
        }
    }
}

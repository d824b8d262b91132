/*
 * Builds the global menu overlay, whose buttons mostly switch scenes, and wires every handler once
 * in Awake. The shop and profile buttons first check the current scene; if it already matches,
 * they change that scene's view mode and close the menu instead of reloading it. The story
 * button's behavior depends on tutorial progress and user permission, both read at Awake. The
 * title button hides the menu while its confirmation is open. Show keeps the background close
 * button disabled until the opening animation has finished.
 */
using System;
using UnityEngine;

using Minerel.GUI;
using Minerel.Manager;
using Minerel.Tutorial;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Minerel.Dialog;

namespace Minerel.Scene
{
    public class GlobalMenuDialog : GUI.DialogBase<GlobalMenuDialog>
    {
        [SerializeField]
        private Button myPageButton;

        [SerializeField]
        private Button gameButton;

        [SerializeField]
        private Button cinderellaStoryButton;

        [SerializeField]
        private Button cinderellaStoryLock;

        [SerializeField]
        private Button storyListButton;

        [SerializeField]
        private Button characterMenuButton;

        [SerializeField]
        private Button scoutButton;

        [SerializeField]
        private Button shopButton;

        [SerializeField]
        private Button itemButton;

        [SerializeField]
        private Button bulletinBoardButton;

        [SerializeField]
        private Button profileButton;

        [SerializeField]
        private Button characterProfileButton;

        [SerializeField]
        private Button helpButton;

        [SerializeField]
        private Button modelChangeButton;

        [SerializeField]
        private Button optionButton;

        [SerializeField]
        private Button titleButton;

        [SerializeField]
        private Button closeDialogBackButton;

        /// <summary>
        /// The character profile button passes this link to the help scene; the help button passes
        /// an empty link.
        /// </summary>
        private string characterIntroduceCategory = "help/-1/11";

        /// <summary>
        /// Uses an is test, so it is true when the current scene is TScene or a type derived from
        /// it.
        /// </summary>
        private bool CurrentSceneIs<TScene>() where TScene : SceneBase
        {
            return SceneManager.I.CurrentScene is TScene;
        }

        private void Awake()
        {
            myPageButton.OnOneClick(() =>
            {
                MyPageScene.ChangeScene();
            });

            gameButton.OnOneClick(() =>
            {
                MatchTopScene.ChangeScene();
            });

            // The story button is visible only when the tutorial reports the story as played and
            // the user may play it. Both values are read once here, so later changes show only
            // when the menu is created again.
            var cinderellaStoryVisibled = TutorialData.IsCinderellaStoryPlayed() && Manager.Player.User.Get.user.CanPlayCinderellaStory();
            cinderellaStoryLock.gameObject.SetActive(!cinderellaStoryVisibled);

            if (cinderellaStoryVisibled)
            {
                cinderellaStoryButton.OnOneClick(() =>
                {
                    SuccessPreparationScene.ChangeScene();
                });
            }
            else
            {
                // If the user may play but has not yet played the story, the lock is hidden and
                // the button goes to My Page instead. If the user may not play, the lock stays
                // shown and tapping it only opens an explanation dialog.
                if (Manager.Player.User.Get.user.CanPlayCinderellaStory())
                {
                    cinderellaStoryLock.gameObject.SetActive(false);
                    cinderellaStoryButton.OnOneClick(() =>
                    {
                        MyPageScene.ChangeScene();
                    });
                }
                else
                {
                    cinderellaStoryLock.OnOneClick(() =>
                    {
                        DialogUtil.showOkDialog(Localize.I.Get("SuccessLockDialogTitle"), Localize.I.Get("SuccessLockDialogDescription"));
                    });
                }
            }

            storyListButton.OnOneClick(() =>
            {
                StoryListTopScene.ChangeScene();
            });

            characterMenuButton.OnOneClick(() =>
            {
                CharacterMenuScene.ChangeScene();
            });

            scoutButton.OnOneClick(() =>
            {
                GachaTopScene.ChangeScene();
            });

            shopButton.OnOneClick(() =>
            {
                // Already in the shop: switch it back to its menu view and close this menu rather
                // than reloading the scene.
                if (CurrentSceneIs<ShopScene>())
                {
                    FindObjectOfType<ShopScene>().GetComponent<ShopScene>().SetViewMode(ShopScene.ViewMode.ShopMenu);
                    Close();
                }
                else
                {
                    ShopScene.ChangeScene();
                }
            });

            itemButton.OnOneClick(() =>
            {
                ItemListScene.ChangeScene();
            });

            bulletinBoardButton.OnOneClick(() =>
            {
                Application.OpenURL("https://web.lobi.co/game/hachinai");
            });

            profileButton.OnOneClick(() =>
            {
                // Same pattern as the shop button, resetting the status view to its status mode.
                if (CurrentSceneIs<UserStatusTopScene>())
                {
                    FindObjectOfType<UserStatusTopView>().GetComponent<UserStatusTopView>().SetViewMode(UserStatusTopView.ViewMode.ShowStatus);
                    Close();
                }
                else
                {
                    UserStatusTopScene.ChangeScene();
                }
            });

            characterProfileButton.OnOneClick(() =>
            {
                var arg = new HelpScene.Argument
                {
                    link = characterIntroduceCategory,
                    isBackNonHelpScene = false,
                };
                HelpScene.ChangeScene(arg);
            });

            helpButton.OnOneClick(() =>
            {
                var arg = new HelpScene.Argument
                {
                    link = String.Empty,
                    isBackNonHelpScene = false,
                };
                HelpScene.ChangeScene(arg);
            });

            modelChangeButton.OnOneClick(() =>
            {
                ModelChangeIssueScene.ChangeScene();
            });

            optionButton.OnOneClick(() =>
            {
                Close();
                MenuConfigDialog.Open();
            });
            titleButton.OnOneClick(() =>
            {
                // 確認ダイアログを開いた瞬間に第二ダイアログを開けるのを防止する
                gameObject.SetActive(false);
                OkCancelDialog.ShowSimpleDialog(Localize.I.Get("Confirm"), Localize.I.Get("ConfirmReturnTitle")).Subscribe(result =>
                {
                    if (result == true)
                    {
                        // Random.Range with int bounds excludes the maximum, so rnd is 1 to 30. It
                        // picks the voice profile that plays "voice_018" before the title scene
                        // loads.
                        int rnd = UnityEngine.Random.Range(1, 31);
                        PersistentSingleton<AudioManager>.I.PlayVoiceProfileOnInstancePlayer(rnd, "voice_018");
                        TitleScene.ChangeScene();
                    }
                    else
                    {
                        // Declining restores the menu that was hidden when the confirmation
                        // opened.
                        gameObject.SetActive(true);
                    }
                });
            });
        }

        public override void Show()
        {
            base.Show();

            // 開く前にボタン押したとき用
            closeDialogBackButton.gameObject.SetActive(false);

            // Waits for the first frame in which NowAnimating is false and enables the back button
            // once. Take(1) then ends the subscription, so each Show adds one short-lived watcher.
            this.UpdateAsObservable()
                .Where(_ => !NowAnimating)
                .Take(1)
                .Subscribe(_ =>
                {
                    // ちょっと遅れてから押せるように
                    closeDialogBackButton.gameObject.SetActive(true);
                });
        }
    }
}

/*
 * Controls the level-up scene. SceneStart checks the target character, returning to the character
 * list if it is missing, and loads the campaign magnification, fetching it over the network if not
 * yet cached. It then wires the buttons and fills the setup view with the target and material
 * characters. ChangeViewMode switches between the setup view and the result view, re-reading the
 * character by its stored id each time. PlayAnimation hides both views behind the level-up
 * animation until the full-screen button is tapped, which switches to the result view. The
 * viewmode field decides what the back buttons do.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    [TipsTag("character")]
    [SceneManifest("Levelup", ClearHistory = true, LoadingScreenType = LoadingScreen.ScreenType.Transparent)]
    public class LevelupScene : SceneBase<LevelupScene, LevelupScene.Argument>
    {
        /// <summary>
        /// Scene input: the character to level up and the ids of the material characters.
        /// </summary>
        public class Argument
        {
            public ulong targetCharacterId;

            public List<ulong> stuffCharacterIds;
        }

        public enum ViewMode
        {
            Default,
            Result
        }

        /// <summary>
        /// Key passed to GuideDialog.Open by the help button.
        /// </summary>
        private const string levelupHelpLink = "help/27";

        [UnityEngine.SerializeField]
        private Button backButton;

        [UnityEngine.SerializeField]
        private LevelupSetupView levelupView;

        [UnityEngine.SerializeField]
        private LevelupResultView levelupResultView;

        [UnityEngine.SerializeField]
        private LevelupAnimation levelupAnimation;

        [UnityEngine.SerializeField]
        private Button fullScreenButton;

        [UnityEngine.SerializeField]
        private CommonHeader commonHeader;

        [UnityEngine.SerializeField]
        private AwakeningSituation awakeningSituation;

        [UnityEngine.SerializeField]
        private GameObject backGround;

        [UnityEngine.SerializeField]
        private Button levelupHelpButton;

        [UnityEngine.SerializeField]
        private LevelupMagnificationDisplay levelupMagnification;

        /// <summary>
        /// Kept so ChangeViewMode can fetch the latest character data by id after a level-up.
        /// </summary>
        private ulong targetPlayerCharacterId;

        /// <summary>
        /// Starts as Default, the enum's first member.
        /// </summary>
        private ViewMode viewmode;

        /// <summary>
        /// Turns both views on or off together; ChangeViewMode then hides whichever one is not
        /// wanted.
        /// </summary>
        private void SceneViewSetActive(bool active)
        {
            backGround.SetActive(active);
            levelupView.gameObject.SetActive(active);
            levelupResultView.gameObject.SetActive(active);
        }

        public static void ChangeScene(ulong targetId, List<ulong> stuffCharacterIds)
        {
            var arg = new Argument();
            arg.targetCharacterId = targetId;
            arg.stuffCharacterIds = stuffCharacterIds;
            ChangeScene(arg);
        }

        public override void SceneBackKeyDelegate()
        {
            // The back key is ignored while the level-up animation object is active.
            if (levelupAnimation.gameObject.activeSelf) return;
            CharacterListScene.ChangeScene(CharacterListScene.ViewMode.Levelup);
        }

        public override void SceneStart(Argument arg)
        {
            commonHeader.SetTitle("Levelup");

            Debug.Log(arg.targetCharacterId);
            // 選択されたキャラ
            var targetPlayerCharacter = Player.Character.GetCharacterById(arg.targetCharacterId);
            if (targetPlayerCharacter == null)
            {
                CharacterListScene.ChangeScene(CharacterListScene.ViewMode.Levelup);
                return;
            }

            targetPlayerCharacterId = targetPlayerCharacter.id;
            // Hidden until PlayAnimation shows it.
            fullScreenButton.gameObject.SetActive(false);
            // With no cached campaign, the magnification is set only when the network task
            // succeeds; otherwise the cached value is applied at once.
            if (Player.LevelupCampaign.Get.IsNull())
            {
                var task = new CharactersLevelupCampaignTask();
                var task_info = new NetworkManager.TaskListInfo(task);
                task_info.OnSuccess += () =>
                {
                    levelupMagnification.SetLevelupCampaignMagnification(Player.LevelupCampaign.Get);
                };
                NetworkManager.I.Connect(task_info);
            }
            else
            {
                levelupMagnification.SetLevelupCampaignMagnification(Player.LevelupCampaign.Get);
            }

            backButton.OnOneClick(() =>
            {
                // In the setup view, back leaves the scene; in the result view, it returns to the
                // setup view.
                if (viewmode == ViewMode.Default)
                {
                    CharacterListScene.ChangeScene(CharacterListScene.ViewMode.Levelup);
                }
                else
                {
                    ChangeViewMode(ViewMode.Default);
                }
            });

            levelupHelpButton.OnOneClick(() =>
            {
                GuideDialog.Open(levelupHelpLink);
            });

            // The target character's button behaves like the back button.
            levelupView.GetCharacterTargetView().GetButton().OnOneClick(
                () =>
                {
                    if (viewmode == ViewMode.Default)
                    {
                        CharacterListScene.ChangeScene(CharacterListScene.ViewMode.Levelup);
                    }
                    else
                    {
                        ChangeViewMode(ViewMode.Default);
                    }
                });

            fullScreenButton.OnOneClick(() =>
            {
                // Restores the views, then ChangeViewMode(Result) hides the setup view again and
                // fills the result view.
                SceneViewSetActive(true);
                levelupAnimation.Hide();
                fullScreenButton.gameObject.SetActive(false);
                ChangeViewMode(ViewMode.Result);
                AudioManager.I.ResumeBgm();
            });

            // StuffCharacterId is rebuilt from the ids of the characters returned, not copied from
            // the argument.
            var stuffChara = Player.Character.GetCharacterById(arg.stuffCharacterIds);
            levelupView.TargetPlayerCharacter = targetPlayerCharacter;
            levelupView.StuffCharacterId = stuffChara.Select((a) => a.id).ToList();
            levelupView.Reload();
            awakeningSituation.SetCharacterId(targetPlayerCharacter.characterId, false);
        }

        public void ChangeViewMode(ViewMode mode)
        {
            // Looked up fresh on every call, so it reflects any level-up already applied to the
            // Player data.
            var afterCharacter = Player.Character.GetCharacterById(targetPlayerCharacterId);
            if (mode == ViewMode.Default)
            {
                commonHeader.SetTitle("Levelup");
                // Gives the setup view the current character, so the next level-up starts from the
                // updated state.
                levelupView.TargetPlayerCharacter = afterCharacter;
                levelupView.gameObject.SetActive(true);
                levelupResultView.gameObject.SetActive(false);
                viewmode = ViewMode.Default;
                levelupView.Reload();
            }
            else if (mode == ViewMode.Result)
            {
                commonHeader.SetTitle("LevelupResult");
                levelupView.gameObject.SetActive(false);
                levelupResultView.gameObject.SetActive(true);
                // The before state is the character last assigned to the setup view, either in
                // SceneStart or at the last switch to Default. The after state is the one just
                // looked up.
                levelupResultView.SetResult(levelupView.TargetPlayerCharacter, afterCharacter);
                viewmode = ViewMode.Result;
            }
        }

        /// <summary>
        /// Sets up and starts the animation, then hides the scene views. Only the full-screen
        /// button brings them back and moves on to the result view.
        /// </summary>
        public void PlayAnimation(Character baseChara, List<Character> stuffs, LevelupQuality quality, bool isExcess)
        {
            levelupAnimation.SetBaseCharacter(baseChara.CharacterProfileId);
            levelupAnimation.SetStuffCharacters(stuffs);
            levelupAnimation.SetLevelupQuality(quality);
            levelupAnimation.SetIsExcess(isExcess);
            levelupAnimation.Play();
            fullScreenButton.gameObject.SetActive(true);
            SceneViewSetActive(false);
        }
    }
}

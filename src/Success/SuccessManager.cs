/*
 * Starts and resumes story runs. RequestChapterStarting first checks that the user can begin, then
 * clears any saved backup and sends a start request. Once that request succeeds, it downloads
 * partner assets, builds and flushes a StorySession, and opens either the prologue script or the
 * card scene. TryAndAskResume rebuilds a session from saved progress and asks, through a pair of
 * dialogs, whether to resume or abort. It then either reopens the scene for the saved step or
 * deletes the resume data. AbortGame ends a card game as unfinished and clears its backup and card
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.Charageki.Data;
using Minerel.GUI;
using Minerel.Manager;
using static Minerel.Manager.Player;
using Minerel.Model;
using Minerel.Network;
using Minerel.Scene;
using Minerel.Scene.MainStory;
using Minerel.Success.Data;
using Minerel.Success.Utility;

using UIWidgets;
using UniRx;

namespace Minerel.Success
{
    public class SuccessManager : PersistentSingleton<SuccessManager>
    {

        /// <summary>
        /// ユーザーが選択したストーリー
        /// </summary>
        public int LastClearStoryId;
        /// <summary>
        /// Set each time a start request is built.
        /// </summary>
        public int LastStartStoryId;

        /// <summary>
        /// Assigned the session's story when a run is resumed.
        /// </summary>
        public ReactiveProperty<SuccessStory> SelectedStory = new ReactiveProperty<SuccessStory>();

        public void RequestChapterStarting(SuccessStory story, Supporter supporter)
        {
            // Each check below stops the start before any backup is deleted or any request is
            // sent, either logging a message or opening a dialog.
            if (story == null) {
                UnityEngine.Debug.LogWarning("ストーリーが選択されていません");
                return;
            }
            var currentUser = !Manager.Player.User.IsNull() ? Manager.Player.User.Get.user : null;
            if (currentUser == null) {
                UnityEngine.Debug.LogError("ユーザー情報が取得できません");
                return;
            }
            if (!Manager.Player.Character.CanGetCharacter(currentUser.characterCapacity)) {
                // キャラクター所有枠が不足しています
                DialogBase<CharacterCapacityWarningDialog>.Open();
                return;
            }
            // The user's act must reach the story's requirement; an equal amount is enough.
            if (currentUser.CurrentAct < story.requireAct) {
                // アクト回復通貨所持数が不足しています
                DialogBase<MainStoryActRecoveryConfirmDialog>.Open();
                return;
            }
            CryptedStoryStore.DeleteBackup();
            LastStartStoryId = story.storyId;

            var startTask = new StoryStartTask(story.storyId);
            // supporterId is sent only when a supporter was chosen.
            if (supporter != null) {
                startTask.AddRequestBody("supporterId", supporter.id);
            }

            var taskInfo = new NetworkManager.TaskListInfo(startTask);
            taskInfo.OnSuccess += () => {
                // Image ids for every level of every partner encounter are gathered into one list
                // next to the profile ids, and both are downloaded before the session is built.
                var profileIds = startTask.ResponseData.partnerCharacterEncounters.Select(e => e.characterProfileId);

                var partnerClearImageIds = new List<int>();
                startTask.ResponseData.partnerCharacterEncounters.ToList().ForEach(a => partnerClearImageIds.AddRange(a.GetAllLevelImageId()));
                PredownloadAssets(profileIds, partnerClearImageIds, () => {

                    // ストーリー準備
                    var session = StorySession.Create(story, startTask.ResponseData, supporter);
                    // Only the tutorial story gets the fixed dealer history from
                    // CreateTutorialGameData.
                    if (session.Story.storyId == SharedConstants.I.success.tutorialStoryId) {
                        session.SetTutorialData(CreateTutorialGameData());
                    }
                    // The session is flushed after any tutorial data is set and before any scene
                    // change.
                    session.Flush();

                    var prologueEpisode = Manager.Master.Episode.Get(session.PrologueEpisodeId);
                    // With a prologue, the script scene loads additively and carries an intent to
                    // open the card scene next, along with the card manager's fast-forward setting
                    // and log. Without a prologue, the card scene opens directly.
                    if (prologueEpisode != null) {
                        var param = new CharagekiParameter() {
                            File = prologueEpisode.scriptName,
                            NextSceneIntent = SceneBase<SuccessCardScene, StorySession>.CreateIntent(session, SceneOption.None),
                            FastForward = SuccessCardManager.I.GetFastForwardStatus(),
                            Log = SuccessCardManager.I.GetLog(),
                        };
                        SceneBase<CharagekiMainScene, CharagekiParameter>.ChangeScene(param, SceneOption.Additive);
                    }
                    else {
                        SceneBase<SuccessCardScene, StorySession>.ChangeScene(session, SceneOption.None);
                    }
                });
            };
            NetworkManager.I.Connect(taskInfo);
        }

        private void PredownloadAssets(System.Collections.Generic.IEnumerable<int> profileIds, System.Collections.Generic.IEnumerable<int> imageIds, Action onComplete)
        {
            // Duplicate profile ids are dropped, and each id is padded to at least two digits; for
            // example, 5 gives Episode/CharaPrefab/chara10501.
            var charaPrefabPaths = profileIds.Distinct()
                .Select(id => string.Format("Episode/CharaPrefab/chara1{0:D2}01", id))
                .ToList();

            // With no prefab paths, onComplete runs at once and the image download is skipped as
            // well.
            if(charaPrefabPaths.Count == 0) {
                onComplete();
                return;
            }
            AssetBundleManager.DownloadAssetBundlesByResourcePaths(charaPrefabPaths, () => {
                // Images are requested only after the prefab bundles finish. onComplete is passed
                // on to the image download, or called directly when there are no image ids.
                if(imageIds.Count() != 0) {
                    AssetBundleManager.DownloadCharacterAssetsByCharacterIds(imageIds, onComplete,
                                                                             null, LoadingScreen.ScreenType.OnDemandDownload);
                }
                else {
                    onComplete();
                }

            }, null, LoadingScreen.ScreenType.OnDemandDownload);
        }

        private static Minerel.SuccessCardGame.SuccessCardGameData CreateTutorialGameData()
        {
            var history = new List<Minerel.SuccessCardGame.SuccessCardDealer.DealerHistoryItem>();
            // Five history entries are built, each from the same three Hindu shuffles, so the
            // tutorial always gets the same dealer history.
            var shaffleTypes = new[]
            {
                Minerel.SuccessCardGame.SuccessCardDealer.ShuffleType.Hindu,
                Minerel.SuccessCardGame.SuccessCardDealer.ShuffleType.Hindu,
                Minerel.SuccessCardGame.SuccessCardDealer.ShuffleType.Hindu
            };

            for (int i = 0; i < 5; i++) {
                history.Add(new Minerel.SuccessCardGame.SuccessCardDealer.DealerHistoryItem(shaffleTypes));
            }
            var gameData = new Minerel.SuccessCardGame.SuccessCardGameData();
            gameData.DealerHistory = history.ToArray();

            return gameData;
        }

        public void DeleteResumeData()
        {
            StorySession.DeleteBackup();
        }

        public IObservable<bool> TryAndAskResume()
        {
            // With nothing to resume, any leftover resume data is deleted and false is emitted
            // without showing a dialog.
            var session = TryResumeSession();
            if (session == null) {
                DeleteResumeData();
                return Observable.Return(false);
            }
            return AskResume()
                .Do(result => {
                    if (result) {
                        try {
                            Resume(session);
                            return;
                        }
                        catch { }
                    }
                    DeleteResumeData();
                });
        }

        private void Resume(StorySession session)
        {
            var profileIds = session.ResponseData.partnerCharacterEncounters
                .Select(e => e.characterProfileId);

            var partnerClearImageIds = new List<int>();
            session.ResponseData.partnerCharacterEncounters.ToList().ForEach(a => partnerClearImageIds.AddRange(a.GetAllLevelImageId()));
            PredownloadAssets(profileIds, partnerClearImageIds, () => {
                // The loading screen handle is disposed when the scene change call returns.
                using (ModalScreenManager.I.GetLoadingHandler(LoadingScreen.ScreenType.Opaque)) {
                    SelectedStory.Value = session.Story;
                    switch (session.CurrentStep) {
                        case StorySessionStep.CardGame:
                            SceneBase<SuccessCardScene, StorySession>.ChangeScene(session, SceneOption.None);
                            break;

                        case StorySessionStep.SkillSelection:
                            SceneBase<SuccessSkillSelectionScene, StorySession>.ChangeScene(session, SceneOption.None);
                            break;

                        // Only the card game and skill selection steps can be resumed; any other
                        // step throws.
                        default:
                            throw new ArgumentException();
                    }
                }
            });
        }



        public static void AbortGame(StorySession session)
        {
            // The current game score is recorded with an Unfinished status before the backup and
            // card state are cleared.
            session.FinishCardGame(SuccessCardManager.I.GameScore, StoryResultStatus.Unfinished);
            StorySession.DeleteBackup();
            SuccessCardManager.I.Reset();
        }

        private static StorySession TryResumeSession()
        {
            // A session is rebuilt only when progress data exists and its status is Started.
            if (SuccessProgress.IsNull()) {
                return null;
            }
            var status = SuccessProgress.Get.ProgressStatus;
            if (status != Model.Enum.StoryProgressStatus.Started) {
                return null;
            }
            var session = StorySession.CreateFromBackup(SuccessProgress.Get);
            return session;
        }

        private static IObservable<bool> AskResume()
        {
            var arg = new Minerel.Dialog.OkCancelDialog.Argument() {
                title = Localize.I.Get("SuccessResumeConfirmDialogTitle"),
                description = Localize.I.Get("SuccessResumeConfirmDialogDescription")
            };
            arg.okButton.text = Localize.I.Get("SuccessResumeConfirmDialogOk");
            arg.cancelButton.text = Localize.I.Get("SuccessResumeConfirmDialogCancel");
            // OK resolves to true. Cancel moves to the abort dialog, whose result then decides the
            // outcome.
            return DialogBase<Minerel.Dialog.OkCancelDialog, Minerel.Dialog.OkCancelDialog.Argument, bool>
                .OpenAsObservable(arg, false)
                .ContinueWith(result => {
                    return (result) ? Observable.Return(true) : AskAbort();
                });
        }

        /// <summary>
        /// OK on this dialog gives false, meaning abort. Cancel goes back to the resume dialog, so
        /// the two dialogs alternate until the user confirms one of them.
        /// </summary>
        private static IObservable<bool> AskAbort()
        {
            var arg = new Minerel.Dialog.OkCancelDialog.Argument() {
                title = Localize.I.Get("SuccessResumeAbortDialogTitle"),
                description = Localize.I.Get("SuccessResumeAbortDialogDescription")
            };
            // Only the OK label is set here, while the resume dialog sets both button labels.
            arg.okButton.text = Localize.I.Get("SuccessResumeAbortDialogOk");
            return DialogBase<Minerel.Dialog.OkCancelDialog, Minerel.Dialog.OkCancelDialog.Argument, bool>
                .OpenAsObservable(arg, false)
                .ContinueWith(result => {
                    return (result) ? Observable.Return(false) : AskResume();
                });
        }


    }
}

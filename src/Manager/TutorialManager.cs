/*
 * Drives the tutorial's server progress, its resume and its asset downloads. PassageCheckPoint
 * tells the server about a checkpoint, sends a tracking event and saves the checkpoint locally.
 * RecoveryProgress maps a saved checkpoint to a resume point, seeds player state from the
 * tutorial's dedicated data and changes scene. Downloads are split into parts listed in CSV files;
 * backgroundCompleted lets SwitchDownloadToForeground either call back at once or cancel the job
 * and redo it in the foreground. The tutorial gacha character is fetched once, cached in
 * GachaResult and placed first in the player's character list on recovery.
 */
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;
using Minerel.Network;
using Minerel.Scene;
using Minerel.Tutorial;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Minerel.Util;
using System;
using Minerel.Match;
using Minerel.GUI;
using Minerel.Asset;

namespace Minerel.Manager {

    public class TutorialManager : PersistentSingleton<TutorialManager> {
        
        #region Constant
        const string tipsViewPrefabPath = "Prefabs/Tips/TipsView";
        const string guideViewPrefabPath = "Prefabs/Tutorial/OverlayGuideButton";
        const string guideObjecPrefabPath = "Prefabs/Tutorial/GuideObject";
        #endregion

        /// <summary>
        /// タップ時に出すTipsビューPrefab
        /// </summary>
        private GameObject tipsViewPrefab;

        /// <summary>
        /// オーバーレイ版ガイドボタンPrefab
        /// </summary>
        private GameObject guideViewPrefab;

        /// <summary>
        /// ガイドオブジェクトPrefab
        /// </summary>
        private GameObject guideObjectPrefab;

        /// <summary>
        /// チュートリアルガチャの結果キャラクター
        /// </summary>
        public Model.Character GachaResult { get; private set; }

        #region AssetDownloadProgress

        /// <summary>
        /// downloadParts has no CSV path for Remained; only StartBackgroundDownload builds a list
        /// for it, from the manifest.
        /// </summary>
        public enum DownloadPart {
            PartA,
            PartB,
            Remained,
            EditSheets,
        }

        // チュートリアルのアセット情報を保管するファイルのパス
        private static Dictionary<DownloadPart, string> downloadParts = new Dictionary<DownloadPart, string> {
            { DownloadPart.PartA, "Tutorial/tutorialAssetBundlesPartA" },
            { DownloadPart.PartB, "Tutorial/tutorialAssetBundlesPartB" },
            { DownloadPart.EditSheets, "Tutorial/tutorialAssetBundlesEditSheets" }
        };

        /// <summary>
        /// Result of the latest background download per part: set false when it starts and on
        /// error, true on success. A missing key means none was started.
        /// </summary>
        private static Dictionary<DownloadPart, bool> backgroundCompleted = new Dictionary<DownloadPart, bool>();
        #endregion
        
        /// <summary>
        /// Fixed id given to the locally generated gacha character.
        /// </summary>
        public static readonly ulong tutorialGachaCharacterUserId = 1;
        #region  チェックポイント進行
        /// <summary>
        /// チュートリアルの途中経過を記録する
        /// </summary>
        /// <param name="checkPoint">チュートリアルの途中経過</param>
        public void PassageCheckPoint(TutorialProgress checkPoint) {
            // Once the tutorial is finished, later checkpoints are ignored, including the server
            // update.
            if (TutorialData.GetTutorialFinished()) {
                return;
            }

            int intCheckPoint = TutorialProgressUtil.ToInt(checkPoint);
            // The server request and the tracking event go out before the local save, and the save
            // does not wait for the request's result.
            ProgressRequestIfNeeded(checkPoint);
            SendProgressPartyTrack(checkPoint);
            TutorialData.SetTurorialProgress(intCheckPoint);
        }

        private void ProgressRequestIfNeeded(TutorialProgress checkPoint) {
            var task = new UpdateTutorialTask();
            task.Param.progress = (int)checkPoint;
            // Only ProgressCompleted marks the tutorial finished on the server.
            task.Param.finished = checkPoint == TutorialProgress.ProgressCompleted;
            
            var taskListInfo = new NetworkManager.TaskListInfo(task);
            taskListInfo.OnSuccess += () => {
                UnityEngine.Debug.Log("[TutorialManager] checkpoint update succeeded.");
            };
            taskListInfo.OnError += (NetworkManager.ErrorResponse response) => {
                NetworkManager.ShowApiErrorDialog(response, new List<int>());
            }; 
            NetworkManager.I.Connect(taskListInfo);
        }

        private void SendProgressPartyTrack(TutorialProgress checkPoint) {
            // A checkpoint with value 5 gives the event name tutorial_5.
            var eventName = string.Format("tutorial_{0}", (int)checkPoint);
            UnityEngine.Debug.Log("partytrack: " + eventName);
            Partytrack.sendEvent(eventName);
        }
        #endregion
        #region リカバリー
        /// <summary>
        /// チュートリアル途中経過から再開する
        /// </summary>
        public void RecoveryProgress() {
            var turorialProgress = TutorialData.GetTurorialProgressEnum();
            var recoveryPoint = TutorialProgress.DownloadCompleted;
            // 再開地点を取得
            if(TutorialProgressUtil.RecoveryPoint.ContainsKey(turorialProgress)) {
                // Progress values with no RecoveryPoint entry resume from DownloadCompleted.
                recoveryPoint = TutorialProgressUtil.RecoveryPoint[turorialProgress];
            }
            // The resolved point is saved before the scene changes, so the stored progress matches
            // where play resumes.
            TutorialData.SetTurorialProgress(recoveryPoint);

            // Runs for every resume point, so every branch below starts with the tutorial user and
            // an empty item list.
            SeedUser();
            // Resume points without a case here only get the seeded user, with no scene change.
            switch(recoveryPoint) {
                case TutorialProgress.DownloadCompleted:
                    var targetTutorialSceneArgument = new TutorialScene.Argument();
                    targetTutorialSceneArgument.progress = TutorialProgress.DownloadCompleted;
                    // Resuming at DownloadCompleted re-enters the tutorial scene at that
                    // checkpoint without starting any background download.
                    SceneBase<TutorialScene, TutorialScene.Argument>.ChangeScene(targetTutorialSceneArgument, SceneOption.None);
                    break;
                case TutorialProgress.MatchPartAStart:
                    // PartB starts downloading in the background before the part A match scene
                    // loads.
                    StartBackgroundDownload(DownloadPart.PartB);
                    TutorialScene.PartAGameScene();
                    break;
                case TutorialProgress.MyPage:
                    StartBackgroundDownload(DownloadPart.PartB);
                    // Remained starts only after the gacha character is loaded and inserted.
                    RecoveryCharacters(() => {
                        StartBackgroundDownload(DownloadPart.Remained);
                        SceneBase<MyPageScene, MyPageScene.Argument>.ChangeScene(new MyPageScene.Argument (), SceneOption.None);
                    });
                    break;
                case TutorialProgress.MatchPartBCompleted:
                    StartBackgroundDownload(DownloadPart.PartB);
                    StartBackgroundDownload(DownloadPart.Remained); // 感想戦右上の要素に必要
                    RecoveryCharacters(() => {
                        // 感想戦遷移
                        var cinderellaMatches = TutorialDedicatedData.Get<CinderellaMatches>(TutorialDedicatedData.Type.MatchCinderella);                        
                        if (cinderellaMatches == null) {
                            Debug.LogError("cinderellaMatches is null");
                        }
                        if (cinderellaMatches.cinderellaMatches == null) {
                            Debug.LogError("cinderellaMatches.cinderellaMatches is null");
                        }
                        // Index 2 is the third cinderella match entry; its batting order, stadium
                        // and weather fill the result screen.
                        var cinderellaMatch = cinderellaMatches.cinderellaMatches[2];
                        if (2 >= cinderellaMatches.cinderellaMatches.Count) {
                            Debug.LogError("cinderellaMatches.cinderellaMatches.Count is not enought");
                        }

                        // The stored part B match response supplies the user, the inning scores
                        // and the result.
                        var response = TutorialDedicatedData.Get<Model.Match>(TutorialDedicatedData.Type.MatchPlayballB);
                        // パーティ情報を図鑑用に復元
                        Player.Team.Set(TutorialDedicatedData.Get<PlayerTeam>(TutorialDedicatedData.Type.PlayerOrderBComposed));
                        // The before and after values both come from response.user. actAfterPaid
                        // reads the user SeedUser set, because the Set call below has not run yet.
                        var argument = new MatchResultScene.Argument {
                            afterUser = response.user,
                            inningScores = response.match.inningScores,
                            result = response.match.result,
                            preYouthRank = response.user.youthRank,
                            preActMax = response.user.actMax,
                            actAfterPaid = Player.User.Get.user.act,
                            bat1st = cinderellaMatch.batFirst ? MatchResultScene.Bat1st.Left : MatchResultScene.Bat1st.Right,
                            matchType = Match.MatchCommon.MatchType.CinderellaMatch,
                            rivalSchoolNameFull = "RIVAL",
                            stadiumId = cinderellaMatch.stadiumId,
                            weather = cinderellaMatch.weather,
                            isPromotionOccurring = false,
                            isPromotionMatch = false,
                            isYouthRankUpperLimit = false,
                            victoryConditionType = Match.VictoryCondition.Common.Type.OneWin,
                            isVictoryPerMatch = false,
                            victoryConditionState = null,
                        };
                        // Replaces the seeded user with the match response's user only after the
                        // argument is built.
                        Player.User.Set(new PlayerUser {user = response.user});
                        SceneBase<MatchResultScene, MatchResultScene.Argument>.ChangeScene(argument, SceneOption.None);
                    });
                    break;
            }
        }

        /// <summary>
        /// キャラの所有状態を復元
        /// </summary>
        public static void SeedUser() {
            var user = TutorialDedicatedData.Get<PlayerUser>(TutorialDedicatedData.Type.PlayerUser);
            if (user == null) {
                Debug.LogError("dedicated data is null: PlayerUser");
            }
            Player.User.Set(user);
            // Items are reset to an empty list on every call.
            Player.Item.Set(new PlayerItem { items = new List<Model.Item>() });
        }

        /// <summary>
        /// CSVファイルからアセットと照合するためのlistを返す
        /// </summary>
        /// <param name="listFilename">アセット情報を記録したファイルのパス</param>
        /// <returns>アセット情報を記録したリスト</returns>
        public static List<string> GetAssetListFromCsvFile(string listFilename) {
            // Column 0 of each row is an asset bundle name. Rows that are empty, start with "#" or
            // have a blank first column are skipped, and duplicates are removed. Rows "a", "#b",
            // "a", "c" give a, c.
            var match = PersistentSingleton<ResourceManager>.I.LoadObject<TextAsset>(listFilename);
            var rows = CSVReader.Read(match.text);
            var rowList = new List<string>();
            for (var i = 0; i < rows.Count; i ++) {
                var columns = rows[i];
                if (columns == null || columns.Count == 0) {
                    continue;
                }
                if (columns[0].StartsWith("#")) { // collect_resource.pyがコメントアウトの有無に依存しているのでフラグを使いません
                    continue;
                }
                if (string.IsNullOrEmpty(columns[0])) {
                    continue;
                }
                rowList.Add(columns[0]);
            }
            rowList = rowList.Distinct().ToList();
            return rowList;
        }
        #endregion
        #region ダウンロードの切り替え
        /// <summary>
        /// Foreground download of one CSV-listed part, using the AssetDownload loading screen. The
        /// part name is logged before the callback runs.
        /// </summary>
        public static void StartAssetDownload(DownloadPart downloadPart,
                                              Action onCompleteCallback = null,
                                              Action<Exception> onErrorCallback = null) {
            string partName = downloadPart.ToString();
            string assetListPath = downloadParts[downloadPart];
            List<string> assetList = GetAssetListFromCsvFile(assetListPath);

            AssetBundleManager.DownloadAssetBundlesByBundleNames(
                assetList, () => {
                    UnityEngine.Debug.Log(partName + " パートダウンロード完了");
                    if (onCompleteCallback != null) {
                        onCompleteCallback();
                    }
                },
                null,
                LoadingScreen.ScreenType.AssetDownload
            );
        }

        public static void StartBackgroundDownload(DownloadPart downloadPart,
                                                   Action onCompleteCallback = null,
                                                   Action<Exception> onErrorCallback = null) {
            string partName = downloadPart.ToString();
            List<string> assetList = new List<string>();
            

            // Remained has no CSV; its list is every bundle path in the manifest's bulk-download
            // info.
            if (downloadPart == DownloadPart.Remained) {
                var bulkDownloadAssetInfo = AssetBundleManager.Manifest.GetBulkDownloadAssetInfo();
                assetList = bulkDownloadAssetInfo.Select(a => a.AssetBundlePath).ToList();
            }
            else {
                string assetListPath = downloadParts[downloadPart];
                assetList = GetAssetListFromCsvFile(assetListPath);
            }

            // Reset before starting, so a switch to the foreground during this run does not count
            // an earlier success.
            backgroundCompleted[downloadPart] = false;
            AssetBundleManager.BackgroundDownloadAssets(
                assetList, partName, () => {
                    UnityEngine.Debug.Log(partName + " バックグラウンドダウンロード完了");
                    backgroundCompleted[downloadPart] = true;
                    if (onCompleteCallback != null) {
                        onCompleteCallback();
                    }
                },
                (Exception ex) => {
                    UnityEngine.Debug.Log(ex.Message);
                    backgroundCompleted[downloadPart] = false;
                    if (onErrorCallback != null) {
                        onErrorCallback(ex);
                    }
                }
            );
        }

        /// <summary>
        /// If the part's background download has already succeeded, the callback runs at once.
        /// Otherwise, including when no job was started or it failed, any job under the part name
        /// is cancelled and the part is downloaded again in the foreground.
        /// </summary>
        public static void SwitchDownloadToForeground(DownloadPart downloadPart,
                                                      Action onCompleteCallback = null,
                                                      Action<Exception> onErrorCallback = null) {
            string partName = downloadPart.ToString();
            if (backgroundCompleted.ContainsKey(downloadPart) && backgroundCompleted[downloadPart]) {
                if (onCompleteCallback != null) {
                    onCompleteCallback();
                }
                return;
            }

            AssetBundleManager.CancelBackgroundDownload(partName);
            StartAssetDownload(downloadPart, onCompleteCallback, onErrorCallback);
        }
        #endregion
        #region ガチャキャラ
        /// <summary>
        /// 
        /// 中断地点がチュートリアルパートBマッチ完了以降だった場合のリロード処理(非同期)
        /// 
        /// ガチャ結果キャラを図鑑に追加する
        /// 
        /// 一回しか呼んではいけない
        ///   ガチャを実施してないので無いと思うが
        /// </summary>
        /// <param name="action"></param>
        public void RecoveryCharacters(Action action) {
            // LoadProgress answers at once from the cached GachaResult or after a server round
            // trip; either way the character is inserted before action runs.
            LoadProgress(() => {
                LoadCharacters(GachaResult);
                action();
            });
        }

        /// <summary>
        /// チュートリアル用プレイヤーキャラクタ設定
        /// </summary>
        /// <param name="gachaCharacter">チュートリアルガチャ結果</param>
        private static void LoadCharacters(Model.Character gachaCharacter) {
            var playerCharacter = TutorialDedicatedData.Get<PlayerCharacter>(TutorialDedicatedData.Type.PlayerCharactersB);
            if (playerCharacter == null) {
                Debug.LogError("json respons is null: PlayerCharactersB");
            }

            Debug.Log("tutorial gacha character id: " + gachaCharacter.characterId);
            // Index 0 puts the gacha character at the front of the player's character list.
            playerCharacter.characters.Insert(0, gachaCharacter);
            Player.Character.Set(playerCharacter);
        }
        
        /// <summary>
        /// チュートリアルガチャ結果取得
        /// </summary>
        /// <param name="action">取得後の処理</param>
        private void LoadProgress(Action action) {
            // A cached result skips the request.
            if (GachaResult != null) {
                action();
                return;
            }
            var progressTask = new GetTutorialProgressTask();

            var taskListInfo = new NetworkManager.TaskListInfo(progressTask);
            taskListInfo.OnSuccess += () => {
                // The server's character id is turned into a new local character, not a server
                // copy.
                GachaResult = GachaResultCharecter(progressTask.GetResult().tutorialGachaCharacterId);
                action();
            };
            // The OK button re-runs the whole request, so failures keep retrying, and action runs
            // once the request succeeds.
            taskListInfo.OnError += delegate(NetworkManager.ErrorResponse response) {
                DialogUtil.showOkDialog(
                    Localize.I.Get("Error"),
                    response.errorMessage,
                    () => {LoadProgress(action);},
                    Localize.I.Get("Confirm"));
            };
            NetworkManager.I.Connect(taskListInfo);
        }
        
        /// <summary>
        /// チュートリアル用ガチャ結果生成
        /// </summary>
        /// <param name="characterId">生成対象キャラクターID</param>
        /// <returns>チュートリアル用ガチャ結果</returns>
        private static Model.Character GachaResultCharecter(int characterId) {
            // キャラクターを作る
            var master = Master.Character.Get(characterId);
            var character = master.CreateCharacter(80);
            character.id = TutorialManager.tutorialGachaCharacterUserId; // GetTutorialProgressが同じキャラを返してくるのでキャラの識別にする
            character.condition = 4; // ここだけの対応
            character.isNew = true;

            // 先天的な特技
            character.SkillInitInborn();
            return character;
        }

        #endregion
    }
}

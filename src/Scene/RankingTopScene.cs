/*
 * Runs the top screen of a ranking event. It loads the player's ranking state from the server,
 * then uses the ranking master's start, end and result end times to choose between the ticket
 * board with character art, an ended state, or an out-of-period dialog that returns to MyPage.
 * When the result window is open and the ranking is aggregated, it claims the result reward,
 * refreshes the ranking records and plays a champion animation that takes over the back key.
 * currentRankingMaster is set in the first server callback and is shared by the rule button, back
 * key handling and the score board.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx.Triggers;
using UniRx;
using Minerel.Dialog;
using Minerel.Manager;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Model.Master;
using Minerel.Network;
using USceneManager = Minerel.Manager.SceneManager;
using Debug = UnityEngine.Debug;
using Minerel.Match;


namespace Minerel.Scene
{
    [SceneManifest("RankingTop", LoadingScreenType = LoadingScreen.ScreenType.OpaqueWithTips)]
    public class RankingTopScene : SceneBase<RankingTopScene, RankingTopScene.Argument>
    {
        #region Field
        [NotNull]
        [SerializeField]
        private Button ruleButton;
        [NotNull]
        [SerializeField]
        private Button rewardListButton;
        [NotNull]
        [SerializeField]
        private Button rankingButton;
        [NotNull]
        [SerializeField]
        private Text timeLimitText;
        [NotNull]
        [SerializeField]
        private GameObject timeLimitOpen;
        [NotNull]
        [SerializeField]
        private GameObject timeLimitEnd;
        [NotNull]
        [SerializeField]
        private RankingTopScoreBoard scoreBoard;
        [NotNull]
        [SerializeField]
        private RankingTopTicketBoard ticketBoard;
        [NotNull]
        [SerializeField]
        private Transform charactersParent;
        [NotNull]
        [SerializeField]
        private Image bgImage;
        [NotNull]
        [SerializeField]
        private GameObject logoParent;

        /// <summary>
        /// Stays null until the UserRankingTask succeeds and the master lookup finds the ranking;
        /// ShowRule and SceneBackKeyDelegate both check it.
        /// </summary>
        private Model.Master.Ranking currentRankingMaster = null;
        /// <summary>
        /// True while the champion animation plays; back key presses then drive the animation's
        /// buttons instead of leaving the scene.
        /// </summary>
        private bool IsBackKeyDisabled = false;

        private RankingChampionResultAnimation resultAnimation;
        private const int TicketIconMaxNum = 5;
        /// <summary>
        /// {0:D6} pads rankingImageId to six digits, so an id of 12 loads the prefab ending in
        /// _000012.
        /// </summary>
        private const string logoPrefabPath = "AnimationPrefabs/RankingMatch/Pre_RankingMatch_logo_{0:D6}";

        #endregion

        public class Argument
        {
            public uint rankingId;
        }

        /// <summary>
        /// For these error codes the server's message is shown in the dialog that sends the player
        /// back to MyPage; any other error gets the generic API error dialog.
        /// </summary>
        private static readonly List<int> HandlingErrorCodes = new List<int>()
        {
            200000,
            200007
        };
        /// <summary>
        /// Countdown state passed by ref to CountdownTimer.UpdateRemainTime each frame; Set1st
        /// resets it before a countdown subscription starts.
        /// </summary>
        private long preTime;
        private bool is1st;
        private void Set1st()
        {
            preTime = 0;
            is1st = true;
        }
        public static void ChangeScene(uint rankingId)
        {
            var arg = new Argument { rankingId = rankingId };
            ChangeScene(arg);
        }

        /// <summary>
        /// Returns true and changes scene only when the MyPage icon reports an aggregated ranking
        /// whose local status is Entry, its master exists, and now lies between gameEndAt and
        /// resultEndAt inclusive. The status is set to Transited before the scene change, so once
        /// that status is read back it no longer equals Entry and this method returns false.
        /// </summary>
        public static bool ForceChangeScene()
        {
            var mypageData = Manager.Player.Mypage.Get.mypage;
            if (mypageData != null && mypageData.icon != null)
            {
                var icon = mypageData.icon;
                if ( icon.ranking != null && icon.ranking.isAggregated)
                {
                    var status = RankingCommon.GetRankingStatus(icon.ranking.rankingId);
                    if (status != RankingCommon.RankingStatusType.Entry)
                        return false;
                    var rankingMaster = Manager.Master.Ranking.Get((int) icon.ranking.rankingId);
                    if (rankingMaster == null)
                        return false;
                    var now = TimeManager.Now;
                    var gameEndTime = DateTime.Parse(rankingMaster.gameEndAt);
                    var resultEndTime = DateTime.Parse(rankingMaster.resultEndAt);
                    if (now.CompareTo(gameEndTime) >= 0 && now.CompareTo(resultEndTime) <= 0 )
                    {
                        RankingCommon.SetRankingStatus(icon.ranking.rankingId, RankingCommon.RankingStatusType.Transited);
                        ChangeScene(icon.ranking.rankingId);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The rule button is wired here rather than in SceneStart; ShowRule returns early until
        /// currentRankingMaster is loaded.
        /// </summary>
        private void Start()
        {
            ruleButton.OnOneClick(() =>
            {
                ShowRule();
            });
        }

        public override void SceneStart(Argument arg)
        {
            if (arg == null)
            {
                Debug.LogError("[RankingTopScene] arg is null, return to Mypage");
                SceneBase<MyPageScene, MyPageScene.Argument>.ChangeScene(null);
                return;
            }
            // The board button uses the id from the argument, not the id returned by the server.
            rankingButton.OnOneClick(() =>
                {
                    RankingBoardScene.ChangeScene(arg.rankingId);
                }
            );
            if (bgImage != null)
            {
                var sprite = ResourceManager.I.LoadObject<Sprite>("Background/Match/RankingMatch/rankingmatch_bg_001");
                // A missing sprite leaves the image's existing sprite in place.
                if (sprite != null)
                {
                    bgImage.sprite = sprite;
                }
            }

            // The user ranking request drives the rest of the screen; everything below runs in its
            // callbacks once NetworkManager connects.
            UserRankingTask task = new UserRankingTask(arg.rankingId);
            NetworkManager.TaskListInfo taskListInfo = new NetworkManager.TaskListInfo(task);
            taskListInfo.OnSuccess += () =>
            {
                // Reads Manager.Player.UserRanking after the task succeeds. The master is looked
                // up with that data's rankingId, not with arg.rankingId.
                var data = Manager.Player.UserRanking.Get;
                currentRankingMaster = Manager.Master.Ranking.Get((int)data.rankingId);
                if (currentRankingMaster != null)
                {
                    var gameStartTime = DateTime.Parse(currentRankingMaster.gameStartAt);
                    var gameEndTime = DateTime.Parse(currentRankingMaster.gameEndAt);
                    var resultEndTime = DateTime.Parse(currentRankingMaster.resultEndAt);
                    var now = TimeManager.Now;
                    // The challenge window includes both bounds. For example, with a start of
                    // 10:00 and an end of 18:00, at exactly 18:00 this branch runs, and the reward
                    // branch below, which needs a time later than the end, does not.
                    if (now.CompareTo(gameStartTime) >= 0 && now.CompareTo(gameEndTime) <= 0) // ランキングマッチ挑戦可能時間
                    {
                        // setting TicketBoard
                        if (ticketBoard != null)
                        {
                            ticketBoard.SetTicketBoard(data, currentRankingMaster.freeChallengePerDay);
                        }
                        var charasPrefab = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Ranking/Pre_RankingTop_chara");
                        GameObjectUtil.Instantiate(charasPrefab, charactersParent);  
                    }
                    else // ランキングマッチ挑戦不可能時間
                    {
                        // Outside the window, a ranking that is not yet aggregated gets the dialog
                        // back to MyPage. The return skips everything below, including
                        // SetTopButton and the score board.
                        if (!data.isAggregated) // ランキングマッチホーム->マイページ
                        {
                            ShowOutsideEventDateDialog(Localize.I.Get("RankingOutsideEventDate"));
                            return;
                        }

                        // An aggregated ranking stays on this screen, with the ticket board
                        // hidden.
                        ticketBoard.gameObject.SetActive(false);
                    }

                    // Called from both branches; the method itself chooses between the countdown
                    // and the ended state.
                    InitTimeLimitText(gameEndTime);
                    
                    // set logo
                    if (logoParent != null)
                    {
                        // If the logo prefab is missing, the logo container is hidden instead of
                        // left empty.
                        var logoPrefab = ResourceManager.I.LoadObject<GameObject>(string.Format(logoPrefabPath, currentRankingMaster.rankingImageId));
                        if (logoPrefab != null)
                        {
                            GameObjectUtil.Instantiate(logoPrefab, logoParent.transform);
                        }
                        else
                        {
                            logoParent.SetActive(false);
                        }
                    }
                    
                    // Receive ranking result reward
                    if (now.CompareTo(gameEndTime) > 0 && now.CompareTo(resultEndTime) <= 0)
                    {
                        // The reward window is (gameEndAt, resultEndAt]. With an end of 18:00 and
                        // a result end of 20:00, the reward is claimed from just after 18:00 up to
                        // 20:00 inclusive, and only for aggregated rankings.
                        if (data.isAggregated)
                        {
                            ReceiveResultReward(data);
                        }
                    }
                }

                // These run even when currentRankingMaster is null; the score board then skips its
                // per-record list.
                SetTopButton(data);
                if (scoreBoard != null)
                    scoreBoard.SetBoardData(data, currentRankingMaster);
            };
            
            taskListInfo.OnError += (errorResponse) =>
            {
                if (HandlingErrorCodes.Contains(errorResponse.error.code))
                {
                    ShowOutsideEventDateDialog(errorResponse.errorMessage);
                    return;
                }
                NetworkManager.ShowApiErrorDialog(errorResponse);
            };
            
            NetworkManager.I.Connect(taskListInfo);
        }

        /// <summary>
        /// The lambda captures rankingData, so the reward scene receives the values from this
        /// response. highScore is the sum of the records; records of 120, 80 and 50 give 250.
        /// </summary>
        private void SetTopButton(UserRanking rankingData)
        {
            rewardListButton.OnOneClick(() =>
            {
                var arg = new RankingRewardScene.Argument();
                arg.rankingId = rankingData.rankingId;
                arg.highScore = rankingData.highScoreRecords.Sum();
                arg.ranking = rankingData.ranked;
                arg.totalScore = rankingData.totalScore;
                arg.isAggregated = rankingData.isAggregated;
                RankingRewardScene.ChangeScene(arg);
            });
        }
        
        /// <summary>
        /// While now is at or before gameEndAt, a per-frame subscription tied to this component
        /// keeps timeLimitText updated toward the end time converted to Unix time. Otherwise the
        /// open indicator is hidden and the ended indicator is shown.
        /// </summary>
        private void InitTimeLimitText(DateTime gameEndAt)
        {
            if (timeLimitText != null)
            {
                var endTime = gameEndAt;
                if (TimeManager.Now.CompareTo(endTime) <= 0)
                {
                    Set1st();
                    this.UpdateAsObservable().Subscribe(_ =>
                    {
                        CountdownTimer.UpdateRemainTime(timeLimitText, TimeUtil.ToUnixTime(gameEndAt), 
                            ref preTime, ref is1st, timeLimitText.gameObject);
                    });
                }
                else // ランキング開催終了
                {
                    if(timeLimitOpen != null)
                    {
                        timeLimitOpen.SetActive(false);
                    }
                    if(timeLimitEnd != null)
                    {
                        timeLimitEnd.SetActive(true);
                    }
                }   
            }
        }

        /// <summary>
        /// Skips the request when the local status is NoEntry or ResultVerified. Marking
        /// ResultVerified on success stops the reward request and the animation from repeating on
        /// later visits, as long as that status is read back.
        /// </summary>
        private void ReceiveResultReward(UserRanking rankingData)
        {
            var status = RankingCommon.GetRankingStatus(rankingData.rankingId);
            if (status == RankingCommon.RankingStatusType.NoEntry || status == RankingCommon.RankingStatusType.ResultVerified)
            {
                return;
            }
            var task = new RankingRewardTask(rankingData.rankingId);
            var taskListInfo = new NetworkManager.TaskListInfo(task);
            taskListInfo.OnSuccess += () =>
            {
                RankingCommon.SetRankingStatus(rankingData.rankingId, RankingCommon.RankingStatusType.ResultVerified);
                UpdateRankingAndPlayResultAnimation(rankingData);
            };
            NetworkManager.I.Connect(taskListInfo);
        }

        private void UpdateRankingAndPlayResultAnimation(UserRanking rankingData)
        {
            // The ranking records are fetched again before the animation, which reads
            // Manager.Player.RankingRecord.Get.
            var hiscoreTask = new RankingRecordsTask(rankingData.rankingId);
            var hiscoreTaskListInfo = new NetworkManager.TaskListInfo(hiscoreTask);
            hiscoreTaskListInfo.OnSuccess += () =>
            {
                // ResultAnimation
                var prefab = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Ranking/Pre_ChampionResultAnimation");
                if (prefab != null)
                {
                    // The animation starts only when the prefab loads and carries the component;
                    // otherwise the status is still ResultVerified but nothing plays.
                    resultAnimation = GameObjectUtil.InstantiateWith<RankingChampionResultAnimation>(prefab);
                    if (resultAnimation != null)
                    {
                        IsBackKeyDisabled = true; // 表彰アニメーションをスキップさせないために設定
                        string normalBgmName = AudioManager.I.CurrentBgmName; // 通常再生中のBgm名を一時記録
                        AudioManager.I.PlayBgm("bgm_006"); // ランキングアニメーションのBgmを再生
                        // The completion callback re-enables the back key and restores the BGM
                        // whose name was captured before the switch.
                        resultAnimation.StartAnimation(rankingData, Manager.Player.RankingRecord.Get, () =>
                        {
                            IsBackKeyDisabled = false;
                            AudioManager.I.PlayBgm(normalBgmName); // アニメーション完了時に元のBgmを再生
                        });
                    }
                }
            };
            NetworkManager.I.Connect(hiscoreTaskListInfo);
        }

        /// <summary>
        /// During the animation, the back key presses the full screen button and then the receive
        /// button instead of leaving. Otherwise it goes to the previous scene if the master never
        /// loaded, or to the ranking match top for this ranking.
        /// </summary>
        public override void SceneBackKeyDelegate()
        {
            if (!IsBackKeyDisabled)
            {
                if (currentRankingMaster == null)
                {
                    USceneManager.I.ChangePrevious();
                    return;
                }
                    
                MatchTopScene.ChangeScene(new MatchTopScene.Argument{matchType = MatchCommon.MatchType.RankingMatch, eventId = null, rankingId = (uint)currentRankingMaster.id});
            }
            else
            {
                if (resultAnimation != null)
                {
                    resultAnimation.PushFullScreenButton();
                    resultAnimation.PushRecievButton();
                }
            }
        }
        
        
        private void ShowRule()
        {
            if (currentRankingMaster == null)
            {
                return;
            }

            // ruleId is widened to ulong and then narrowed to uint for the description task.
            ulong ruleId = (ulong) currentRankingMaster.ruleId;
            var task = new EventMatchDescriptionTask((uint)ruleId);
            var taskListInfo = new NetworkManager.TaskListInfo(task);

            taskListInfo.OnSuccess += () => 
            {
                var annouInfo = task.EventMatchDescription;
                // A null description means no dialog is opened.
                if (annouInfo == null)
                {
                    return;
                }

                var arg = new MatchEventDetailsDialog.Argument
                {
                    body = annouInfo.content,
                };

                MatchEventDetailsDialog.Open(arg);
            };

            NetworkManager.I.Connect(taskListInfo);
        }
        
        /// <summary>
        /// Only an OK button is offered. Whatever the result, the player is sent to MyPage and all
        /// dialogs are cleared.
        /// </summary>
        private void ShowOutsideEventDateDialog(string discriptionStr)
        {
            var dialogAgm = new OkCancelDialog.Argument
            {
                title = Localize.I.Get("Error"),
                description = discriptionStr,
                okButton = OkCancelDialog.ButtonParameter.Ok(),
                cancelButton = null
            };
            DialogBase<OkCancelDialog, OkCancelDialog.Argument, bool>.OpenAsObservable(dialogAgm).Subscribe(result =>
            {
                SceneBase<MyPageScene, MyPageScene.Argument>.ChangeScene(null);
                DialogManager.Clear();
            });
        }
    }
}

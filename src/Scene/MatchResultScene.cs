/*
 * Drives the post-match result screen: SceneStart stores the Argument, sets the background, fills
 * each result panel through Show and picks the BGM from the inning scores. If the youth rank went
 * up, the rank-up view is shown first, and the deck member record and experience animation wait
 * until youthRankupValueEvent, hooked up in Start, fires its dialog action. Otherwise they play at
 * once. A tap on the full-screen button, or the back key while that button is visible, first skips
 * the member animation. Once the animation has finished, a tap grants experience, opens the reward
 * drop and queues the first-place and yell reward dialogs, keeping the header and drop buttons
 * disabled until those dialogs report back. The stored argument is read by every later handler, so
 * they all rely on SceneStart having run with a non-null argument.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Tutorial;
using Minerel.Dialog;
using Minerel.Match;
using Minerel.Match.VictoryCondition;

namespace Minerel.Scene
{
    [SceneManifest("MatchResult", IgnoreHistory = true, LoadingScreenType = LoadingScreen.ScreenType.OpaqueWithTips)]
    [TipsTag("match")]
    public class MatchResultScene : SceneBase<MatchResultScene, MatchResultScene.Argument>
    {
        /// <summary>
        /// スキップするタップ回数
        /// </summary>
        private const int DropRewardSkipTapCount = 1;
        /// <summary>
        /// 獲得ポイント・性格値ドロップ演出を開始するタップ回数
        /// </summary>
        private const int DropRewardShowTapCount = 2;
        /// <summary>
        /// 獲得ポイント・性格値表示に利用するプレハブのパス
        /// </summary>
        const string DropRewardPrefabPath = "CinderellaMatch/Prefab/Pre_CinderellaMatch_RewardGet";

        /// <summary>
        /// Cue for a win; PlayBgm plays the other cue for both a defeat and a draw.
        /// </summary>
        const string BgmCueVictory = "bgm_009";
        const string BgmCueDefeatAndDraw = "bgm_010";

        /// <summary>
        /// 試合共通背景
        /// </summary>
        [SerializeField]
        MatchCommonBg matchCommonBg;
        /// <summary>
        /// ヘッダー領域
        /// </summary>
        [SerializeField]
        GameObject commonHeaderContainer;
        /// <summary>
        /// フルスクリーンボタン
        /// </summary>
        [SerializeField]
        Button buttonFullScreen;
        /// <summary>
        /// 勝敗表示
        /// </summary>
        [SerializeField]
        MatchResult.WinOrLoseComponent winOrLoseComponent;
        /// <summary>
        /// 学校名表示
        /// </summary>
        [SerializeField]
        MatchResult.SchoolNameComponent schoolNameComponent;
        /// <summary>
        /// 得点表示
        /// </summary>
        [SerializeField]
        MatchResult.ScoreComponent scoreComponent;
        /// <summary>
        /// 採点の表示
        /// </summary>
        [SerializeField]
        MatchResult.ValuationComponent valuationComponent;
        /// <summary>
        /// 獲得した報酬の表示
        /// </summary>
        [SerializeField]
        MatchResult.PointComponent pointComponent;
        /// <summary>
        /// デッキメンバーコンポーネント
        /// </summary>
        [SerializeField]
        MatchResult.DeckCharacterComponent deckCharacterComponent;
        /// <summary>
        /// 勝利条件達成状況の表示（シンデレラ杯）
        /// </summary>
        [SerializeField]
        MatchResult.VictoryConditionState victoryConditionStatePromotion;
        /// <summary>
        /// 勝利条件達成状況の表示（イベント）
        /// </summary>
        [SerializeField]
        MatchResult.VictoryConditionState victoryConditionStateEvent;
        /// <summary>
        /// 報酬ドロップ演出
        /// </summary>
        [SerializeField]
        MatchResult.RewardDrop rewardDrop;
        /// <summary>
        /// 「次の試合へ」ボタン
        /// </summary>
        [SerializeField]
        MatchResult.ButtonNextMatch buttonNextMatch;
        /// <summary>
        /// ユース昇格表示ゲームオブジェクト
        /// </summary>
        [SerializeField]
        GameObject youthRankup;
        /// <summary>
        /// 測定値の変化の処理
        /// </summary>
        [SerializeField]
        MatchResult.YouthRankupValueEvent youthRankupValueEvent;
        /// <summary>
        /// ユース昇格アニメーション
        /// </summary>
        [SerializeField]
        GameObject youthRankupAnimation;
        /// <summary>
        /// 報酬獲得ダイアログを表示するまでにおく待機秒数
        /// </summary>
        [SerializeField]
        [Range(0, 5)]
        double waitSecondRewardDialogDisplay;

        /// <summary>
        /// 引数
        /// </summary>
        Argument argument;
        /// <summary>
        /// タップ回数
        /// </summary>
        int tapCount;

        /// <summary>
        /// 引数
        /// </summary>
        public class Argument
        {
            /// <summary>
            /// 試合終了時のユーザー情報
            /// </summary>
            public User afterUser { get; set; }
            /// <summary>
            /// イニング毎の得点
            /// </summary>
            public MatchInningScore inningScores { get; set; }
            /// <summary>
            /// 試合結果
            /// </summary>
            public Minerel.Model.MatchResult result { get; set; }
            /// <summary>
            /// ユースランク変動前の値
            /// </summary>
            public int preYouthRank { get; set; }
            /// <summary>
            /// アクト最大値変動前の値
            /// </summary>
            public int preActMax { get; set; }
            /// <summary>
            /// 有料アクト回復分を含んだ回復後の値
            /// </summary>
            public int actAfterPaid { get; set; }
            /// <summary>
            /// 試合順の設定
            /// </summary>
            public Bat1st bat1st { get; set; }
            /// <summary>
            /// 試合種別
            /// </summary>
            public MatchCommon.MatchType matchType { get; set; }
            /// <summary>
            /// イベント ID
            /// </summary>
            /// <value>イベント開催 : Id, イベント未開催 : null.</value>
            public uint? eventId { get; set; }
            /// <summary>
            /// 合計評価点（試合開始時）
            /// </summary>
            public uint preEventTotalEvaluationPoint { get; set; }
            /// <summary>
            /// リーグ名と相手校名のフルネーム
            /// </summary>
            public string rivalSchoolNameFull { get; set; }
            /// <summary>
            /// スタジアム ID
            /// </summary>
            public int stadiumId { get; set; }
            /// <summary>
            /// 天候
            /// </summary>
            public int weather { get; set; }
            /// <summary>
            /// 昇格の内、〔どれか１つ〕でも発生するか否か
            /// </summary>
            public bool isPromotionOccurring { get; set; }
            /// <summary>
            /// 該当試合に昇格条件が設定されているか否か
            /// </summary>
            public bool isPromotionMatch { get; set; }
            /// <summary>
            /// ユースランクが上限か否か
            /// </summary>
            public bool isYouthRankUpperLimit { get; set; }
            /// <summary>
            /// 勝利条件の種類
            /// </summary>
            public Common.Type victoryConditionType { get; set; }
            /// <summary>
            /// 実行した試合が勝利したか否か？
            /// </summary>
            public bool isVictoryPerMatch { get; set; }
            /// <summary>
            /// 勝利条件の達成状態
            /// </summary>
            public StateContentData victoryConditionState { get; set; }
            /// <summary>
            /// 個別戦績
            /// </summary>
            public Match.Data.RecordCalculator characterRecord { get; set; }
            /// <summary>
            /// ランキング ID
            /// </summary>
            public uint rankingId { get; set; }
            /// <summary>
            /// 試合前のハイスコアの記録
            /// </summary>
            public List<int> rankingPreBestScores { get; set; }
            /// <summary>
            /// 試合前にランキングトップで表示していた順位
            /// </summary>
            public int rankingTopDisplayedRank { get; set; }
            /// <summary>
            /// 試合後の順位
            /// </summary>
            public int afterRank { get; set; }
            /// <summary>
            /// 得点によるボーナス％
            /// </summary>
            public int totalScoreBonus { get; set; }
        }

        /// <summary>
        /// 試合のプレイヤーの順番列挙
        /// </summary>
        public enum Bat1st
        {
            /// <summary>
            /// 左
            /// </summary>
            Left = 0,

            /// <summary>
            /// 右
            /// </summary>
            Right = 1
        }

        /// <summary>
        /// 開始
        /// </summary>
        void Start()
		{
            // OnFinishYouthRank has no other caller in this class, so without this event a rank-up
            // leaves the deck member record hidden and its experience animation unplayed.
            if (youthRankupValueEvent == null)
            {
                Debug.LogError("matchYouthRankupValueEvent is null");
            }
            else
            {
                // ChangeValueAction commits the post-match user data, and ShowDialogAction opens
                // the act dialog that later reveals the deck members.
                youthRankupValueEvent.ChangeValueAction += OnChangeYouthRank;
                youthRankupValueEvent.ShowDialogAction += OnFinishYouthRank;
            }
            // Button wiring still runs when the rank-up event is missing.
            RegisterEventHandlers();
        }

        /// <summary>
        /// シーンスタート時の処理を開始します。
        /// </summary>
        /// <param name="arg">引数</param>
        public override void SceneStart(Argument arg)
        {
            // With a null argument nothing is drawn (no background, panels or BGM) and the stored
            // argument is not replaced.
            if (arg == null)
            {
                return;
            }

            argument = arg;
            // ButtonFullScreenClick recomputes tapCount on every tap, so this reset only matters
            // until the first tap.
            tapCount = 0;

            // フルスクリーンボタンタップ判定用 チュートリアルフラグ更新
            if (TutorialData.IsTutorialProgress(TutorialProgress.MatchPartBStart_2))
            {
                // Reaching the result screen while the tutorial is at MatchPartBStart_2 records
                // the MatchPartBCompleted checkpoint.
                PersistentSingleton<TutorialManager>.I.PassageCheckPoint(TutorialProgress.MatchPartBCompleted);
            }

            if (matchCommonBg == null)
            {
                Debug.LogError("matchCommonBg is null");
            }
            else
            {
                // The background uses the result-scene variant with the match's weather and
                // stadium, so the result keeps the look of the match just played.
                matchCommonBg.SetBg(MatchCommonBg.Scene.Result, argument.weather, argument.stadiumId);
            }
            // 画面全体を表示
            Show();
            // BGM 再生
            PlayBgm();
        }

        /// <summary>
        /// 戻るキーが押下された際の処理を行います。
        /// </summary>
        public override void SceneBackKeyDelegate()
        {
            // ローディング中は何もしない
            LoadingScreen.Handler handler = PersistentSingleton<ModalScreenManager>.I.GetLoadingHandler();
            // The guards run in order: loading screen, rank-up view, rank animation, full-screen
            // button, next-match button. Only the first one that applies takes effect, and while a
            // loading screen or either rank-up object is visible the key is ignored.
            if (handler != null && handler.Shown)
            {
                return;
            }

            // 昇格時は何もしない
            if (youthRankup != null && youthRankup.activeInHierarchy)
            {
                return;
            }

            // 学生Lv変動アニメーション時は何もしない
            if (youthRankupAnimation != null && youthRankupAnimation.gameObject.activeInHierarchy)
            {
                return;
            }

            // While the full-screen button is visible, back acts exactly like a tap on it. Once
            // the reward drop has opened, that button is hidden and back falls through to the
            // next-match check.
            if (buttonFullScreen != null && buttonFullScreen.gameObject.activeInHierarchy)
            {
                // フルスクリーンボタンタップと同じ処理
                ButtonFullScreenClick();

                return;
            }

            // 「次の試合へ」ボタンがあり、押下できる状態なら試合トップへ戻る。
            if (buttonNextMatch != null && buttonNextMatch.IsActiveInHierarchy() && buttonNextMatch.Interactable)
            {
                // The parent intent targets MatchTopScene with the event id to return to, and the
                // callback switches to it directly. Both are handed to RewardStory.Story with the
                // episode IDs this match released. If the next-match button is hidden or not
                // interactable, the key does nothing.
                Intent parentIntent = SceneBase<MatchTopScene, MatchTopScene.Argument>.CreateIntent(new MatchTopScene.Argument { backEventId = argument.eventId }, SceneOption.None);
                Action callback = () => MatchTopScene.ChangeScene(argument.eventId);
                MatchResult.RewardStory.Story(argument.result.releaseEpisodeIds, argument.eventId, parentIntent, callback);
                return;
            }
        }

        /// <summary>
        /// イベントハンドラーを設定します。
        /// </summary>
        void RegisterEventHandlers()
        {
            // Without the button, only the back key can reach ButtonFullScreenClick.
            if (buttonFullScreen == null)
            {
                Debug.LogError("buttonFullScreen is null");
                return;
            }
            // フルスクリーンボタンタップ
            buttonFullScreen.OnOneClick(() =>
                ButtonFullScreenClick()
            );
        }

        /// <summary>
        /// フルスクリーンボタンタップ
        /// </summary>
        void ButtonFullScreenClick()
        {
            // The mode is derived fresh on each tap rather than counted. If deck members are still
            // animating the value is 1 (skip); if all have finished it is 2 (show). For example, a
            // first tap mid-animation only skips it, and the next tap, now that the animation is
            // done, opens the rewards. The two constants differ, so exactly one of the branches
            // below runs per tap.
            if (IsDeckMemberJobCompleted())
            {
                tapCount = DropRewardShowTapCount;
            }
            else
            {
                tapCount = DropRewardSkipTapCount;
            }
            // 演出スキップ
            if (tapCount == DropRewardSkipTapCount)
            {
                if (deckCharacterComponent == null)
                {
                    Debug.LogError("matchResultDeckCharacterComponent is null");
                }
                else
                {
                    deckCharacterComponent.SkipDeckMemberAnimation();
                }
            }
            // 獲得ポイント・性格値表示
            if (tapCount == DropRewardShowTapCount)
            {
                // Experience is written into the local character data before the member view is
                // refreshed, so the record reflects the gained experience.
                ApplyToCharacters();

                // 演出を再生・戦績のキャラクターステータスを更新
                ShowDeckMember(false);

                if (buttonFullScreen == null)
                {
                    Debug.LogError("buttonFullScreen is null");
                }
                else
                {
                    // Hiding the button makes the show branch effectively one-shot, since neither
                    // a tap nor the back key can route here afterwards.
                    buttonFullScreen.gameObject.SetActive(false);
                }

                if (rewardDrop == null)
                {
                    Debug.LogError("rewardDrop is null");
                }
                else
                {
                    // 報酬ドロップ演出表示
                    rewardDrop.ShowDropReward(true);

                    if (rewardDrop == null)
                    {
                        Debug.LogError("rewardDrop is null");
                    }
                    else
                    {
                        // 報酬ドロップに値を設定する
                        rewardDrop.SetDropReward(argument);
                    }
                }
                
                // These flags are locals captured by the lambdas below. The per-frame Where checks
                // therefore see them change as soon as a dialog's observable emits.
                bool isShowRewardFirst = IsShowFirstReward(argument);
                bool isShowRewardYell = IsShowYellReward(argument);
                bool isDoneRewardFirst = false;
                bool isDoneRewardYell = false;
                // 下部ボタン無効化（ボタン非表示）
                SetButtonsActive(false);

                // UpdateAsObservable with Delay and FirstOrDefault works as a one-shot timer: the
                // first frame's update is delivered waitSecondRewardDialogDisplay seconds later (0
                // to 5 in the inspector), and only then does the first-place dialog open.
                // isDoneRewardFirst turns true when that dialog's observable emits a value.
                if(isShowRewardFirst)
                {
                    isDoneRewardFirst = false;
                    this.UpdateAsObservable()
                        .Delay(TimeSpan.FromSeconds(waitSecondRewardDialogDisplay))
                        .FirstOrDefault()
                        .Subscribe(_ =>
                        {
                            MatchResultRewardFirstDialog.OpenAsObservable(
                                argument,
                                false)
                            .Subscribe(__ =>
                            {
                                isDoneRewardFirst = true;
                            });
                        });
                }

                if (isShowRewardYell)
                {
                    // The outer chain polls each frame until the first-place dialog has reported,
                    // or passes at once when there is none. It then waits the same delay before
                    // opening the yell dialog, so the two dialogs come one after the other and
                    // never overlap.
                    this.UpdateAsObservable()
                        .Where(_ => !isShowRewardFirst || ((isShowRewardFirst) && isDoneRewardFirst))
                        .FirstOrDefault()
                        .Subscribe(_ =>
                        {
                            this.UpdateAsObservable()
                            .Delay(TimeSpan.FromSeconds(waitSecondRewardDialogDisplay))
                            .FirstOrDefault()
                            .Subscribe(__ =>
                            {
                                MatchResultRewardYellDialog.OpenAsObservable(
                                    argument,
                                    false)
                                .Subscribe(___ =>
                                {
                                    isDoneRewardYell = true;
                                });
                            });
                        });
                }

                // １位報酬と応援報酬が表示されない場合は即ボタンを有効化
                this.UpdateAsObservable()
                    .Where(_ => 
                    (!isShowRewardFirst && !isShowRewardYell) ||
                    (isShowRewardFirst && isDoneRewardFirst && !isShowRewardYell) ||
                    (!isShowRewardFirst && isShowRewardYell && isDoneRewardYell) ||
                    (isShowRewardFirst && isDoneRewardFirst && isShowRewardYell && isDoneRewardYell)
                    )
                    .FirstOrDefault()
                    .Subscribe(_ => 
                    {
                        // The four cases above amount to "every dialog that is shown has
                        // reported". For example, with a first-place reward and no yell reward,
                        // the buttons come back as soon as isDoneRewardFirst is set; with neither,
                        // they come back on the next frame. FirstOrDefault makes this a single
                        // re-enable.
                        SetButtonsActive(true);
                    });
            }
        }

        /// <summary>
        /// 画面全体を表示
        /// </summary>
        void Show()
        {
            // 勝敗表示
            ShowWinOrLose();
            // 学校名表示
            ShowSchoolName();
            // 得点表示
            ShowScore();
            // 採点表示
            ShowValuation();
            // 獲得アイテム表示
            ShowReward();
            // 勝利条件表示
            ShowVictoryConditionState();

            // The drop view starts hidden and opens only through the full-screen tap path. The
            // buttons are enabled here and disabled again only while reward dialogs are pending.
            if (rewardDrop == null)
            {
                Debug.LogError("rewardDrop is null");
            }
            else
            {
                // 表示時に報酬ドロップ演出は非表示
                rewardDrop.ShowDropReward(false);
            }
            // 下部ボタン有効化（ボタン表示）
            SetButtonsActive(true);
            // ユース昇格を表示するか？
            if (ShowYouthRankup())
            {
                // 戦績を非表示
                ShowDeckMember(false);
            }
            else
            {
                // 戦績を表示
                ShowDeckMember(true);
                // 経験値の獲得状況アニメーション表示
                AnimateExperienceGaining();
            }
        }

        /// <summary>
        /// 勝敗表示
        /// </summary>
        void ShowWinOrLose()
        {
            if (winOrLoseComponent == null)
            {
                Debug.LogError("matchResultWinOrLoseComponent is null");
            }
            else
            {
                // Victory is checked before defeat, and anything that is neither counts as a draw.
                // ShowScore uses the same order, so the banner and the score panel always agree.
                if (MatchCommon.IsVictory(argument.inningScores, argument.bat1st))
                {
                    winOrLoseComponent.ShowWin();
                }
                else if (MatchCommon.IsDefeat(argument.inningScores, argument.bat1st))
                {
                    winOrLoseComponent.ShowLose();
                }
                else
                {
                    winOrLoseComponent.ShowDraw();
                }
            }
        }

        /// <summary>
        /// 学校名表示
        /// </summary>
        void ShowSchoolName()
        {
            if (schoolNameComponent == null)
            {
                Debug.LogError("matchResultSchoolNameComponent is null");
            }
            else
            {
                // The player's school name comes from the global user data, the rival's full name
                // from the argument.
                schoolNameComponent.ShowSchoolName(Player.User.Get.user.FullSchoolName, argument.rivalSchoolNameFull);
            }
        }

        /// <summary>
        /// 得点表示
        /// </summary>
        void ShowScore()
        {
            int resultType;
            if (MatchCommon.IsVictory(argument.inningScores, argument.bat1st))
            {
                // Same win/lose/draw order as ShowWinOrLose; the enum is passed to the score
                // component as an int.
                resultType = (int)MatchResult.ScoreComponent.ResultType.Win;
            }
            else if (MatchCommon.IsDefeat(argument.inningScores, argument.bat1st))
            {
                resultType = (int)MatchResult.ScoreComponent.ResultType.Lose;
            }
            else
            {
                resultType = (int)MatchResult.ScoreComponent.ResultType.Draw;
            }

            if (scoreComponent == null)
            {
                Debug.LogError("matchResultScoreComponent is null");
            }
            else
            {
                // 得点表示
                scoreComponent.ShowScore(resultType, argument.bat1st, argument.inningScores);
            }
        }

        /// <summary>
        /// 採点表示
        /// </summary>
        void ShowValuation()
        {
            if (valuationComponent == null)
            {
                Debug.LogError("matchResultValuationComponent is null");
            }
            else
            {
                // The whole argument is passed; the component reads the fields it needs.
                valuationComponent.ShowValuation(argument);
            }
        }

        /// <summary>
        /// 獲得アイテム表示
        /// </summary>
        void ShowReward()
        {
            if (pointComponent == null)
            {
                Debug.LogError("matchResultRewardComponent is null");
            }
            else
            {
                // The whole argument is passed to the point display.
                pointComponent.ShowReward(argument);
            }
        }

        /// <summary>
        /// 勝利条件表示
        /// </summary>
        void ShowVictoryConditionState()
        {
            // With no victory condition, or no condition state (a match that isn't a promotion
            // match, or an event match with none to show), neither state view is touched and
            // keeps whatever it already shows.
            if (argument.victoryConditionType == Common.Type.None || argument.victoryConditionState == null)
            {
                return;
            }
            // A missing view for the match type stops here before any data is built. Match types
            // other than these two still build the data, but the final switch shows nothing for
            // them.
            if (argument.matchType == MatchCommon.MatchType.CinderellaMatch)
            {
                if (victoryConditionStatePromotion == null)
                {
                    Debug.LogError("victoryConditionStatePromotion is null");
                    return;
                }
            }
            else if (argument.matchType == MatchCommon.MatchType.EventMatch)
            {
                if (victoryConditionStateEvent == null)
                {
                    Debug.LogError("victoryConditionStateEvent is null");
                    return;
                }
            }

            // conditionData gathers the promotion flag, condition type and state from the argument
            // for whichever state view is chosen below.
            Data conditionData = new Data();
            conditionData.isPromotionMatch = argument.isPromotionMatch;
            conditionData.conditionType = argument.victoryConditionType;
            conditionData.conditionState = argument.victoryConditionState;

            switch (conditionData.conditionType)
            {
                case Common.Type.Yell: // 指定ゲットチーム応援数
                    // For Yell conditions, the current count becomes the yell gained in this
                    // match. For GainLoss it is the run differential worked out from the inning
                    // scores for the side given by bat1st. Every other type keeps the count that
                    // came in the argument.
                    conditionData.conditionState.currentCount = argument.result.gainYell;
                    break;
                case Common.Type.GainLoss: // 指定得失点事
                    conditionData.conditionState.currentCount = MatchCommon.GetGainLoss(argument.inningScores, argument.bat1st);
                    break;

                default:
                    break;
            }

            // 采配勝利したか？の判定を確実にするため、プロパティに値を再設定
            conditionData.isVictoryPerMatch = argument.isVictoryPerMatch;

            // Only Cinderella and event matches have a state view, and each gets the same data
            // shape.
            switch (argument.matchType)
            {
                case MatchCommon.MatchType.CinderellaMatch:
                    victoryConditionStatePromotion.Show(conditionData);
                    break;

                case MatchCommon.MatchType.EventMatch:
                    victoryConditionStateEvent.Show(conditionData);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 戦績を表示
        /// </summary>
        void ShowDeckMember(bool value)
        {
            // Passing false hides the member record; Show and the full-screen tap both rely on
            // this to switch it off.
            if (deckCharacterComponent == null)
            {
                Debug.LogError("matchResultDeckCharacterComponent is null");
                return;
            }
            // The component decides what showing means; the rank-up path calls this with true only
            // after the act dialog completes.
            deckCharacterComponent.ShowDeckMember(value);
        }

        /// <summary>
        /// 経験値の獲得状況アニメーション
        /// </summary>
        void AnimateExperienceGaining()
        {
            if (deckCharacterComponent == null)
            {
                Debug.LogError("matchResultDeckCharacterComponent is null");
                return;
            }
            // Every deck member is animated with the same gainCharacterExp value from the match
            // result.
            deckCharacterComponent.AnimateExperienceGaining(argument.result.gainCharacterExp);
        }

        /// <summary>
        /// ユース昇格を表示
        /// </summary>
        /// <returns><c>true</c>, 表示した, <c>false</c> いな.</returns>
        bool ShowYouthRankup()
        {          
            // A rank-up is detected by comparing the pre-match rank with afterUser. For example, 3
            // before and 4 after returns true, so Show hides the member record and leaves it and
            // the experience animation to OnFinishYouthRank. True is returned even when the
            // rank-up object is missing, so the record stays hidden in that case.
            if (argument.preYouthRank < argument.afterUser.youthRank)
            {
                // ユース昇格
                if (youthRankup == null)
                {
                    Debug.LogError("gameObjectYouthRankup is null");
                }
                else
                {
                    youthRankup.SetActive(true);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// ユース昇格時の値の変動
        /// </summary>
        void OnChangeYouthRank()
        {
            // ユース昇格変動更新
            Player.User.Get.user = argument.afterUser;
        }

        /// <summary>
        /// ユース昇格終了時
        /// </summary>
        void OnFinishYouthRank()
        {
            // The body text is built in two steps. The recovery line is set when actAfterPaid is
            // below afterUser.actMax. The max-up line is then put in front, separated by a
            // newline, when actMax grew. For example, with preActMax 50, actMax 55 and
            // actAfterPaid 40, the text shows both lines with the max-up line first; with no rise
            // and actAfterPaid at or above actMax, the body is empty.
            var userMessage = string.Empty;
            // 回復前より回復後の量が少ない場合のみ「体力が回復した」のテキスト表示
            if (argument.actAfterPaid < argument.afterUser.actMax)
            {
                userMessage = NonMonoSingleton<Localize>.I.Get("ActRecoveryMatchResultYouthRankUp");
            }
            // アクト最大値が試合開始前よりも増加していれば「上限値が上がった」のテキスト表示
            if (argument.afterUser.actMax > argument.preActMax)
            {
                userMessage = NonMonoSingleton<Localize>.I.Get("ActMaxUpMatchResultYouthRankUp") + "\n" + userMessage;
            }

            // Ranks are shown as plain numbers; act and actMax are formatted through the ActFormat
            // localization key.
            var dialogArgs = new MatchEventActDialog.Argument
            {
                textRankBefore = argument.preYouthRank.ToString(),
                textRankAfter = argument.afterUser.youthRank.ToString(),
                bodyText = userMessage,
                actText = NonMonoSingleton<Localize>.I.Format("ActFormat", argument.afterUser.act, argument.afterUser.actMax),
            };
            // The member record and experience animation start only when the dialog's observable
            // completes, not when it emits. Subscribe with no handler exists only to start the
            // chain.
            MatchEventActDialog.OpenAsObservable(dialogArgs, false)
                .DoOnCompleted(() =>
                {
                    // 演出を再生・戦績のキャラクターステータスを更新
                    ShowDeckMember(true);
                    // 経験値の獲得状況アニメーション表示
                    AnimateExperienceGaining();
                })
                .Subscribe();
        }

        /// <summary>
        /// デッキキャラクターのjob状態が終了しているか判定
        /// </summary>
        /// <returns><c>true</c>, すべてのメンバーが結果表示済み, <c>false</c> その他.</returns>
        bool IsDeckMemberJobCompleted()
        {
            // false is also returned when the component is missing, so every tap then takes the
            // skip path and the reward drop never opens.
            bool result = false;

            if (deckCharacterComponent == null)
            {
                Debug.LogError("matchResultDeckCharacterComponent is null");
            }
            else
            {
                result = deckCharacterComponent.IsDeckMemberJobCompleted();
            }

            return result;
        }

        /// <summary>
        /// 下部ボタン制御（有効・非表示化）
        /// </summary>
        /// <param name="isActive">If set to <c>true</c> is active.</param>
        void SetButtonsActive(bool isActive)
        {
            // ハンバーガーボタン
            if (commonHeaderContainer == null)
            {
                Debug.LogError("commonHeader is null");
            }
            else
            {
                // CommonHeaderのCanvasGroupコンポーネントを取得
                CanvasGroup canvasGroup = commonHeaderContainer.GetComponent<CanvasGroup>();
                // blocksRaycasts false stops taps on the header while it stays visible; true
                // restores them.
                if (canvasGroup == null)
                {
                    Debug.LogError("canvasGroup is null");
                }
                else
                {
                    // Skipped without a CanvasGroup, in which case the header stays tappable
                    // during reward dialogs.
                    canvasGroup.blocksRaycasts = isActive;
                }
            }

            // The reward drop's own buttons are switched together with the header, so both become
            // unusable while reward dialogs are pending.
            if (rewardDrop == null)
            {
                Debug.LogError("rewardDrop is null");
            }
            else
            {
                // ドロップ報酬内で表示しているそれぞれのボタンの制御
                rewardDrop.SetActiveButtonGroup(isActive);
            }
        }

        /// <summary>
        /// BGMを再生
        /// </summary>
        void PlayBgm()
        {
            // A draw and a defeat share the second cue; only a victory plays the first.
            if (MatchCommon.IsVictory(argument.inningScores, argument.bat1st))
            {
                PersistentSingleton<AudioManager>.I.PlayBgm(BgmCueVictory, true);
            }
            else
            {
                PersistentSingleton<AudioManager>.I.PlayBgm(BgmCueDefeatAndDraw, true);
            }
        }

        /// <summary>
        /// キャラクターへ経験値の付与
        /// </summary>
        void ApplyToCharacters()
        {
            // Experience is applied to the team from PlayerTeamController. A missing team or
            // starting list aborts before any character changes.
            PlayerTeam team = PlayerTeamController.GetInstance().Get;
            if (team == null)
            {
                Debug.LogError("team data not found. [ApplyToCharacters]");
                return;
            }

            // スタメン
            List<TeamCharacter> members = team.order.GetStartingMembers();
            if (members == null)
            {
                Debug.LogError("starting member data not found. [ApplyToCharacters]");
                return;
            }

            // ベンチ
            List<TeamCharacter> memberBenches = team.order.GetBenchMembers();
            if (memberBenches != null && memberBenches.Count > 0)
            {
                // Bench members are appended to the list returned for the starting members, so
                // both groups receive experience in a single loop.
                members.AddRange(memberBenches);
            }

            // 付与
            foreach (TeamCharacter member in members)
            {
                // Each member receives the same gainCharacterExp through ApplyToCharacter.
                ApplyToCharacter(member.Character);
            }

            // チーム情報更新
            var updateTeam = new Team();
            // Player.Team's order is replaced by a new Team carrying its existing characters and
            // captain id.
            updateTeam.characters = Player.Team.Get.order.characters;
            updateTeam.captainId = Player.Team.Get.order.captainId;
            Player.Team.Get.order = updateTeam;
        }

        /// <summary>
        /// キャラクターへ経験値の付与
        /// </summary>
        /// <param name="character">User.Get.user.order.</param>
        private void ApplyToCharacter(Character character)
        {
            // The character is looked up again by id in the player's character data, and ids that
            // are not found are skipped without a log.
            Character updateCharacter = Player.Character.GetCharacterById(character.id);
            if (updateCharacter != null)
            {
                updateCharacter.UpdateByAdditionalExperience(argument.result.gainCharacterExp);
            }
        }

        /// <summary>
        /// １位報酬のリストが存在し、１以上の場合で判定する
        /// </summary>
        /// <returns><c>true</c>, 表示 <c>false</c> それ以外.</returns>
        /// <param name="argument">argument.</param>
        static bool IsShowFirstReward(Argument argument)
        {
            // A null argument or result is logged and treated as having no first-place reward, so
            // no dialog is queued.
            if (argument == null)
            {
                Debug.LogError("argument is null");
                return false;
            }
            if (argument.result == null)
            {
                Debug.LogError("argument.result is null");
                return false;
            }
            // Shown only when the list exists and has at least one entry; an empty list counts as
            // no reward.
            return argument.result.firstWinRewards != null && 0 < argument.result.firstWinRewards.Count;
        }

        /// <summary>
        /// 応援報酬のリストが存在し、１以上の場合で判定する
        /// </summary>
        /// <returns><c>true</c>, 表示 <c>false</c> それ以外.</returns>
        /// <param name="argument">argument.</param>
        static bool IsShowYellReward(Argument argument)
        {
            if (argument == null)
            {
                Debug.LogError("argument is null");
                return false;
            }
            if (argument.result == null)
            {
                Debug.LogError("argument.result is null");
                return false;
            }
            // Same rule as the first-place check, applied to the yell reward list.
            return argument.result.yellRewards != null && 0 < argument.result.yellRewards.Count;
        }
    }
}

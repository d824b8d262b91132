/*
 * Lets the player pick a ranking match opponent. The first Show sends a RankingMatchTask through
 * NetworkManager. On success, InitOpponent downloads character assets for every returned match and
 * then fills the serialized buttons in order. Each filled button gets a click handler that builds
 * MatchConfirmationScene arguments and changes scene. Once all buttons are filled, the matching
 * animation is hidden and the button group is shown. The buttons become interactable only after
 * the group's Animator reaches the end of its state. Every later Show skips loading and only jumps
 * that animation to its end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Match;
using Minerel.Match.VictoryCondition;
using Minerel.Model;
using static Minerel.Model.CinderellaMatch;
using Minerel.Network;
using Minerel.Scene;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Dialog
{
    public class RankingMatchOpponentSelectDialog : DialogBase<RankingMatchOpponentSelectDialog, RankingMatchOpponentSelectDialog.Argument>
    {
        public class Argument
        {
            public uint rankingId;          // ランキングマッチID
            public bool isSpTicket;         // SPチケットで挑戦する場合はtrue
            public int currentRank;         // 現在の順位
            public List<int> rankingScore;  // ランキングスコアリスト
            public int totalScore;          // トータルスコア
        }

        [SerializeField, NotNull]
        private Button closeButton;
        [SerializeField, NotNull]
        private GameObject matchingAnimation;

        [NotNull, SerializeField]
        private GameObject opponentButtonObject;
        [SerializeField, NotNull]
        private Button[] selectOpponentButton;
        [NotNull, SerializeField]
        private Image ticketIcon;
        [SerializeField, NotNull]
        private Sprite specialTicketIconSprite;

        /// <summary>
        /// This flag is cleared on the first Show whatever the argument. From then on, Show never
        /// loads opponents again and does not read its argument.
        /// </summary>
        private bool isFirstTime = true;

        void Start()
        {
            this.closeButton.OnOneClick(() =>
            {
                this.Close();
            });
        }

        public override void Show(Argument arg)
        {
            if (isFirstTime)
            {
                isFirstTime = false;
            }
            else
            {
                this.FinishAnimation();// アニメーション完了
                return;
            }

            // isFirstTime is already false by this point. So after a null argument, a later Show
            // only finishes the animation and does not load.
            if (arg == null)
            {
                Debug.LogError("[RankingMatchOpponentSelectDialog] arg is null");
                return;
            }

            this.InitContent(arg);
        }

        private void InitContent(Argument arg)
        {
            // 選択可能対戦相手の取得
            RankingMatchTask rankingMatchTask = new RankingMatchTask(arg.rankingId);
            var task = new NetworkManager.TaskListInfo(rankingMatchTask)
            {
                CheckAssetUpdate = true,
            };
            // InitOpponent runs only on success; no failure handler is attached here. On failure
            // the buttons are never filled and never made interactable.
            task.OnSuccess += () =>
            {
                this.InitOpponent(rankingMatchTask.RankingMatches, arg);
            };
            NetworkManager.I.Connect(task);

            // The ticket icon is set straight away, without waiting for the network reply. It
            // keeps the prefab's sprite for normal tickets.
            if (arg.isSpTicket && null != ticketIcon)
            {
                ticketIcon.sprite = specialTicketIconSprite;
            }
        }

        private void InitOpponent(RankingMatches rankingMatches, Argument arg)
        {
            if (rankingMatches == null)
            {
                Debug.LogError("[RankingMatchOpponentSelectDialog] cinderellaMatches is null");
                return;
            }

            if (rankingMatches.rankingMatches == null)
            {
                Debug.LogError("[RankingMatchOpponentSelectDialog] cinderellaMatches.cinderellaMatches is null");
                return;
            }

            List<int> characterIdList = new List<int>();
            // Null matches are dropped from the id list. Duplicate ids are kept as they are.
            characterIdList = rankingMatches.rankingMatches
                .Where(m => m != null)
                .Select(m => m.UpperLimitAwakeningCaptainMasterId)
                .ToList();

            AssetBundleManager.DownloadCharacterAssetsByCharacterIds(characterIdList, () =>
            {
                // buttonArrayIndex advances only after a non-null button with a
                // SelectOpponentButton child is found. So one missing button or component makes
                // every later match retry the same index and be skipped. With 3 buttons and 5
                // matches, the last 2 are skipped.
                int buttonArrayIndex = 0;
                foreach (var rankingMatchTemp in rankingMatches.rankingMatches)
                {
                    int slotNum = 0;

                    if (selectOpponentButton.Length <= buttonArrayIndex || selectOpponentButton[buttonArrayIndex] == null)
                    {
                        continue;
                    }

                    // ボタン設定
                    var selectOpponentButtonIndex = selectOpponentButton[buttonArrayIndex].GetComponentInChildren<SelectOpponentButton>();
                    if (selectOpponentButtonIndex == null)
                    {
                        continue;
                    }

                    // A null match still consumes a button index (the increment below). That
                    // button is left without setup or a click handler.
                    if (rankingMatchTemp != null)
                    {
                        // 対戦相手情報の取得
                        selectOpponentButtonIndex.InitButton(rankingMatchTemp.captainMasterId, rankingMatchTemp.slot,
                            rankingMatchTemp.schoolName + SharedConstants.I.schoolSuffixes[rankingMatchTemp.schoolSuffix], rankingMatchTemp.order.teamGradeScore);

                        slotNum = rankingMatchTemp.slot;

                        var opponent = rankingMatchTemp.GetOpponentMatchConfirmationUser();
                        // buttonArrayIndex is passed by value. Each click handler therefore keeps
                        // its own index and is not affected by the later increments.
                        this.SetProcessOfButtonClick(arg, buttonArrayIndex, slotNum, opponent, rankingMatchTemp);
                    }
                    else
                    {
                        Debug.LogError("[RankingMatchOpponentSelectDialog] cinderellaMatchTemp is null");
                    }

                    buttonArrayIndex++;
                }
                
                // Exceptions here are logged instead of escaping the download callback.
                try
                {
                    matchingAnimation.SetActive(false);
                    opponentButtonObject.SetActive(true);
                    this.SetAnimEndFlagAfterAnimationEnd();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }, null, LoadingScreen.ScreenType.Transparent);
        }

        private void SetProcessOfButtonClick(Argument arg, int buttonArrayIndex, int slotNum, MatchConfirmationUser opponent, RankingMatch rankingMatchData)
        {
            this.selectOpponentButton[buttonArrayIndex].OnOneClick(() =>
            {
                // 開放状況(Weak/Strong)
                Slot slot = Slot.Weak;

                // A slot number that is not a defined Slot value falls back to Weak and is logged.
                // It is not rejected.
                if (Enum.IsDefined(typeof(Slot), slotNum))
                {
                    slot = (Slot)slotNum;
                }
                else
                {
                    Debug.LogError("index is not define in enum. weak is chosen for the opponent.");
                }

                // Copies arg.rankingScore into a new list, so arg.rankingScore must not be null
                // when the button is clicked.
                var bestScoresDic = new List<int>();

                foreach (int score in arg.rankingScore)
                {
                    bestScoresDic.Add(score);
                }

                MatchEnemyOrder orderEnemy = new MatchEnemyOrder
                {
                    order = rankingMatchData.order,
                    MatchType = MatchCommon.MatchType.RankingMatch,
                };

                MatchConfirmationScene.Argument.ArgRanking matchConfirmationRanking = new MatchConfirmationScene.Argument.ArgRanking()
                {
                    rankingId = arg.rankingId,
                    slot = slot,
                    ticketType = arg.isSpTicket ? MatchCommon.RankingTicketType.Special : MatchCommon.RankingTicketType.Normal,
                    rankingTopDisplayedRank = arg.currentRank,
                    bestScores = bestScoresDic,
                    detailEnemyOrder = orderEnemy,
                    rankingTotalPoint = arg.totalScore,
                };

                // Fixed values for every ranking match: actPoint is 0, the victory condition is
                // OneWin with no state, and the match type is RankingMatch.
                var matchArgument = new MatchConfirmationScene.Argument()
                {
                    opponent = opponent,
                    stadiumId = rankingMatchData.stadiumId,
                    weather = rankingMatchData.weather,
                    actPoint = 0,
                    victoryConditionType = Common.Type.OneWin,
                    victoryConditionState = null,
                    matchType = MatchCommon.MatchType.RankingMatch,
                    argRanking = matchConfirmationRanking,
                };
                SceneBase<MatchConfirmationScene, MatchConfirmationScene.Argument>.ChangeScene(matchArgument);
            });
        }

        /// <summary>
        /// Replays the current state of layer 0 at normalized time 1.0, which jumps the opponent
        /// button animation to its end. When there is no button object, nothing happens.
        /// </summary>
        private void FinishAnimation()
        {
            if (this.opponentButtonObject == null)
            {
                return;
            }

            Animator anim = opponentButtonObject.GetComponent<Animator>();

            if (anim == null)
            {
                Debug.LogError("[MatchTopView.IsOpponentButtonInteractable.FinishAnimation] animator is null");
            }
            else
            {
                var currentAnimatorStateInfo = anim.GetCurrentAnimatorStateInfo(0);
                int currentState = currentAnimatorStateInfo.shortNameHash;

                anim.Play(currentState, 0, 1.0f);
            }
        }

        /// <summary>
        /// アニメーション完了後に、ボタンのinteractableにtrueを設定
        /// </summary>
        private void SetAnimEndFlagAfterAnimationEnd()
        {
            if (this.opponentButtonObject == null)
            {
                return;
            }

            Animator anim = opponentButtonObject.GetComponent<Animator>();

            if (anim == null)
            {
                Debug.LogError("[MatchTopView.IsOpponentButtonInteractable.SetAnimEndFlagAfterAnimationEnd] animator is null");
            }
            else
            {
                // アニメーション終了フラグを立て、ボタンをinterableにしたい。
                this.UpdateAsObservable()
                    .Where(_ => anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)//ループアニメーションならこれ
                    .DistinctUntilChanged()
                    .Subscribe(_ =>
                    {
                        // Every button in the array is enabled, including any that received no
                        // match above.
                        foreach (Button button in this.selectOpponentButton)
                        {
                            button.interactable = true;
                        }
                    });
            }
        }
    }
}

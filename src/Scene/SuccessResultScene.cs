/*
 * Runs the result screen shown after a story run. SceneStart picks a grade from the final score,
 * fills the title and score board, builds one treasure slot per reward and decides whether the
 * club budget bonus badge applies. The public Show methods open the chests one by one, reveal the
 * rank stamp for the grade and show the badge; they rely on grade, treasureItems and
 * badgetBonusAvailable having been set by SceneStart. In a tutorial run the next button stays
 * locked until every chest reports opened, then the guide dialogs play and Next is called once
 * they finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Minerel.Model;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Model.Master;
using Minerel.Success.Data;
using Minerel.Manager;
using Minerel.Scene.SuccessResult;

namespace Minerel.Scene
{
    [SceneManifest("SuccessResult",
        IgnoreHistory = true,
        LoadingScreenType = LoadingScreen.ScreenType.Transparent)]
    [TipsTag("success")]
    public class SuccessResultScene : SceneBase<SuccessResultScene, StorySession>
    {
        [SerializeField]
        private Button nextButton;
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private GameObject treasureItemOrigin;
        [SerializeField]
        private RectTransform treasureList;
        [SerializeField]
        private SuccessResultScoreBoard scoreBoard;
        [SerializeField]
        private PrefabPathPresenter storyRankPresenter;
        [SerializeField]
        private PrefabPathPresenter badgedBonusPresenter;
        [SerializeField]
        private Text convertedClubBudgetText;

        /// <summary>
        /// Indexed by grade.grade, from 0 for the lowest stamp up to 9 for the highest; each name
        /// has to match a child of the rank presenter's content.
        /// </summary>
        private static readonly string[] storyRankStampNames = new string[]
        {
            "anim_storyrank_g", // 評価G
            "anim_storyrank_f", // 評価F
            "anim_storyrank_e", // 評価E
            "anim_storyrank_d", // 評価D
            "anim_storyrank_c", // 評価C
            "anim_storyrank_b", // 評価B
            "anim_storyrank_a", // 評価A
            "anim_storyrank_s", // 評価S
            "anim_storyrank_splus", // 評価S+
            "anim_storyrank_splusplus" // 評価S++
        };

        private SuccessResultTreasureItem[] treasureItems;

        private StorySession session;
        private SuccessPointGrade grade;
        private bool badgetBonusAvailable;

        void Start()
        {
            nextButton.OnOneClick(() =>
            {
                Next();
            });
            // The template slot and both presenters start hidden; CreateItem activates each clone,
            // and ShowRank and ShowBadgetBonus reveal the presenters.
            treasureItemOrigin.SetActive(false);
            storyRankPresenter.gameObject.SetActive(false);
            badgedBonusPresenter.gameObject.SetActive(false);
        }

        /// <summary>
        /// Left empty, so the back key does nothing on this screen.
        /// </summary>
        public override void SceneBackKeyDelegate()
        {
        }

        public override void SceneStart(StorySession session)
        {
            this.session = session;
            grade = GetGrade(session.FinalScore, session.Story.storyId);
            titleText.text = session.Story.title;
            scoreBoard.SetScore(session.FinalScore);
            // 報酬一覧の作成

            var rewards = session.FinalScore.TreasureBox.RewardIds
                .Select(id => Manager.Master.EpisodeReward.Get(id)).ToArray();
            // Rewards that the master lookup returns as null are dropped by CreateItem, so
            // treasureItems can be shorter than the reward list while keeping its order.
            treasureItems = rewards
                .Select(r => CreateItem(r, grade.clubBudgetBonusPercentage))
                .Where(i => i != null)
                .ToArray();
            
            // Null rewards are skipped here too; the badge shows for any positive percentage,
            // while a slot's bonus text only appears above 100.
            badgetBonusAvailable =
                grade.clubBudgetBonusPercentage > 0 &&
                rewards.Any(r => r != null && r.rewardCategory == "ClubBudget");

            convertedClubBudgetText.text = session.ConvertedClubBudget.ToString();

            if (session.Tutorial)
            {
                ShowTutorialGuide();
            }
        }

        private static SuccessPointGrade GetGrade(SuccessScore score, int storyId)
        {
            var totalScore = CalcTotalScore(score);
            // Takes the row for this story with the highest threshold not above the total:
            // thresholds 0, 300 and 600 with a total of 450 give the 300 row, and no qualifying
            // row gives null.
            return Manager.Master.SuccessPointGrade
                .Where(g => g.storyId == storyId && g.minimumTotalScore <= totalScore)
                .OrderByDescending(g => g.minimumTotalScore)
                .FirstOrDefault();
        }

        private static int CalcTotalScore(SuccessScore score)
        {
            var card = score.CardScore;
            var cardResult = card.Power + score.CardScore.Speed + score.CardScore.Technique;
            var bonds = score.BondsEvidence;
            var bondsResult = bonds.Power + score.BondsEvidence.Speed + score.BondsEvidence.Technique;
            // Bonds points are scaled by value1 of this parameter row, or by 1 when the row is
            // absent; card points are never scaled.
            var param = Manager.Master.CommonEvaluationParameter.Get(140001);
            var rate = param == null ? 1.0f : param.value1;
            // The cast truncates only the scaled bonds part: card 240 plus bonds 60 at rate 1.5
            // gives 240 + 90 = 330.
            return cardResult + (int)(bondsResult * rate);
        }

        private IEnumerator OpenTreasures()
        {
            foreach (var treasureItem in treasureItems)
            {
                treasureItem.Open();
                // Staggers the chests by 0.1 seconds each, so a fifth chest starts opening 0.4
                // seconds after the first.
                yield return new WaitForSeconds(0.1f);
            }
        }

        private SuccessResultTreasureItem CreateItem(EpisodeReward reward, int percentage)
        {
            if (reward == null)
            {
                return null;
            }
            var item = GameObjectUtil.InstantiateWith<SuccessResultTreasureItem>(treasureItemOrigin, treasureList);
            if (item == null)
            {
                return null;
            }
            item.gameObject.SetActive(true);
            // A negative percentage is clamped to 0, which keeps the bonus text hidden and turns
            // club budget amounts above one into 0.
            item.Init(reward, Mathf.Max(0, percentage));
            return item;
        }

        private void Next()
        {
            // ステップアップ画面へ遷移する
            SuccessClearScene.ChangeScene(session);
        }

        private void ShowTutorialGuide()
        {
            var comenntaryData = new List<CommentaryData>
                {
                    new CommentaryData("successFinishGuide1"),
                    new CommentaryData("successFinishGuide2"),
                    new CommentaryData("successFinishGuide3"),
                    new CommentaryData("successFinishGuide4", position: CommentaryPosition.Upside),
                    new CommentaryData("successFinishGuide5", position: CommentaryPosition.Upside),
                    new CommentaryData("successFinishGuide6", position: CommentaryPosition.Upside),
                    new CommentaryData("successFinishGuide7", position: CommentaryPosition.Upside),
                };
            var fingerData = new GuideFingerData
            {
                direction = GuideFingerData.Direction.Down,
                target = nextButton.gameObject
            };
            // The button stays disabled until every chest is open, so the guided path cannot be
            // left early.
            nextButton.interactable = false;
            // Checks every frame, and Take(1) stops on the first frame that all chests are opened,
            // which is at once when there are no chests. Each dialog opens only after the previous
            // one completes, and the finger dialog's completion calls Next.
            this.UpdateAsObservable()
                .Where(_ => treasureItems.All(i => i.IsOpend()))
                .Take(1)
                .Do(_ => nextButton.interactable = true)
                .ContinueWith(_ => TutorialCommentaryDialog.OpenAsObservable(comenntaryData))
                .ContinueWith(_ => TutorialGuideFingerDialog.OpenAsObservable(fingerData))
                .Subscribe(_ => Next());
        }

        public void ShowTreasures()
        {
            StartCoroutine(OpenTreasures());
        }

        public void ShowRank()
        {
            // The stamp children are toggled one frame later, not in this call.
            Observable.NextFrame()
                .Subscribe(_ =>
                {
                    storyRankPresenter.gameObject.SetActive(true);
                    var selectedName = storyRankStampNames[grade.grade];
                    // Every child is visited, so only the stamp whose name matches the grade stays
                    // active; grade 7 selects anim_storyrank_s.
                    foreach (var obj in storyRankPresenter.Content.transform)
                    {
                        var gameObj = (obj as Transform).gameObject;
                        gameObj.SetActive(gameObj.name == selectedName);

                    }
                });
        }

        public void ShowBadgetBonus()
        {
            // The flag goes straight to SetActive, so this also hides the badge when no bonus
            // applies.
            badgedBonusPresenter.gameObject.SetActive(badgetBonusAvailable);
        }
    }
}

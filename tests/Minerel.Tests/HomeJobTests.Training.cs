using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Minerel.Tests
{
    /// <summary>Job 22 from the player's start: the training's preparation, the card game with its special practice, the matches, the skills, the result and the training list.</summary>
    public partial class HomeJobTests
    {
        [Fact]
        public void TrainingRunsFromItsPreparationToItsResultThatTheListShows()
        {
            StartAfterTutorial();
            PassLoginBonus();
            Click(Find(Home(), "cinderellaStoryButton/button"));
            int act = Minerel.Manager.Player.User.Get.user.act;
            Guides("SuccessPreparation");
            Click(Find(Root("SuccessPreparation", "TutorialGuideFingerDialog(Clone)"), "goButton(Clone)"));
            Until(() => Root("SuccessPreparation", "OkCancelDialog(Clone)") != null);
            Click(Find(Root("SuccessPreparation", "OkCancelDialog(Clone)"), "okButton"));
            Guides("SuccessPreparation");
            Click(Find(Root("SuccessPreparation", "TutorialGuideFingerDialog(Clone)"), "nextButton(Clone)"));
            Guides("SuccessPreparation");
            var supporters = Root("SuccessPreparation", "SuccessSupporterSelectDialog(Clone)");
            // Other players' captains come first, then the stand-in's coach.
            Assert.Contains("Coach Mori", Find(supporters, "suporterList").GetComponentsInChildren<Text>().Select(t => t.text));
            Click(Find(Root("SuccessPreparation", "TutorialGuideFingerDialog(Clone)"), "SelectButton(Clone)"));
            Guides("SuccessPreparation");
            Click(Find(Root("SuccessPreparation", "TutorialGuideFingerDialog(Clone)"), "nextButton(Clone)"));

            // The prologue, its choice taken, then the card game with its guides.
            Episode();
            Until(() => Root("SuccessCardGame", "SuccessCardScene") != null);
            Guides("SuccessCardGame");
            var game = Root("SuccessCardGame", "SuccessCardScene");
            Assert.Equal("5", Text(game, "_timeKeeper/_turn"));

            // The tutorial leaves only its recommended cards playable: two of group 1, batting practice and weight training.
            var hand = Enumerable.Range(0, 5).Select(i => Find(game, "_hand" + (i == 0 ? "" : "#" + i) + "/_choiceButton")).ToList();
            foreach (var card in hand.Where(b => b.GetComponent<Button>().interactable))
            {
                Click(card);
            }
            Assert.Equal("18", Text(game, "_sceneTotalScore/_addScoreTexts/_score"));
            Assert.Equal("4", Text(game, "_sceneTotalScore/_addScoreTexts#1/_score"));
            Click(Find(game, "_cardAreaController/_executionButton"));
            Guides("SuccessCardGame");

            // Their two partner cards fill Aoki's intimacy: the special practice deals the members' cards, and five power clear it.
            Click(Find(game, "_animationPlayer/_specialPracticeAnimator/_nextButton"));
            Guides("SuccessCardGame");
            Click(Find(game, "_hand/_choiceButton"));
            Click(Find(game, "_hand#1/_choiceButton"));
            Click(Find(game, "_cardAreaController/_executionButtonSp"));
            Guides("SuccessCardGame");
            Assert.Equal("2", Text(game, "_animationPlayer/_specialPracticeAnimator/Pre_Success_SuccessCutIn(Clone)/_rankAfterText"));
            Click(Find(game, "_animationPlayer/_specialPracticeAnimator/_nextButton"));
            // The clear episode, then the second turn's.
            Episode();
            Guides("SuccessCardGame");
            Episode();
            Until(() => Text(game, "_timeKeeper/_turn") == "4");
            Assert.Equal("23", Text(game, "_sceneTotalScore/_scoreTexts/_score"));
            Assert.Equal("2", Text(game, "_practicePartners/_partnerArea/_practicePartnerPrefab(Clone)/_level"));

            // Section 1's months to its match, then section 2's to the last match.
            Turns(4, false);
            Match();
            Click(Find(Root("SuccessSectionClear", "SuccessSectionClearScene"), "nextButton"));
            Guides("SuccessCardGame");
            Turns(2, true);
            Match();

            // The run is claimed: the first member learns the skill the story offers, and the server finishes the run.
            var clear = Root("SuccessSectionClear", "SuccessSectionClearScene");
            string power = Text(clear, "powerText");
            Click(Find(clear, "claimButton"));
            Guides("SuccessSkillSelection");
            Click(Find(Root("SuccessSkillSelection", "TutorialGuideFingerDialog(Clone)"), "learner1(Clone)/selectButton"));
            Guides("SuccessSkillSelection");
            Assert.Equal("Speed II", Text(Root("SuccessSkillSelection", "SuccessSkillSelectionScene"), "skillSelectionView/exchangeList/contentBase/exchangePartOrigin(Clone)/skillLabelPresenter/prefab(Clone)/titleText"));
            Click(Find(Root("SuccessSkillSelection", "TutorialGuideFingerDialog(Clone)"), "exchangePartOrigin(Clone)(Clone)/selectButton"));
            Guides("SuccessSkillSelection");
            Click(Find(Root("SuccessSkillSelection", "TutorialGuideFingerDialog(Clone)"), "acceptButton(Clone)"));
            Guides("SuccessSkillSelection");
            Click(Find(Root("SuccessSkillSelection", "SuccessSkillSelectionScene"), "learnerSelectionView/submitButon"));
            Guides("SuccessSkillSelection");
            Click(Find(Root("SuccessSkillSelection", "SkillSelectionConfirmDialog(Clone)"), "okButton"));
            Guides("SuccessResult");
            var result = Root("SuccessResult", "SuccessResultScene");
            Assert.Equal(power, Text(result, "scoreBoard/powerText"));
            Click(Find(Root("SuccessResult", "TutorialGuideFingerDialog(Clone)"), "nextButton(Clone)"));
            Until(() => Root("SuccessClear", "SuccessClearScene") != null);
            Click(Find(Root("SuccessClear", "SuccessClearScene"), "nextButton"));

            // The training list has the finished run's first section open.
            Until(() => Root("SuccessPreparation", "OkCancelDialog(Clone)") != null);
            Click(Find(Root("SuccessPreparation", "OkCancelDialog(Clone)"), "okButton"));
            // The server kept the run: act spent once, the chosen skill learned.
            Assert.Equal(act - 1, Minerel.Manager.Player.User.Get.user.act);
            Assert.Contains(Minerel.Manager.Player.Character.Characters, c => c.characterId == 2 && c.Skills.Exists(k => k.skillId == 6 && !k.isInborn));

            // A second run in the same start, of the story the list offers next, plays its section's match as well.
            Click(Find(Root("SuccessPreparation", "SuccessPreparationScene"), "storySelectView/goButton"));
            Click(Find(Root("SuccessPreparation", "SuccessPreparationScene"), "orderCheckView/nextButton"));
            Step("SuccessPreparation", "SuccessSupporterSelectDialog(Clone)", "suporterList/supporterItemOrigin(Clone)/SelectButton");
            Click(Find(Root("SuccessPreparation", "SuccessSupporterSelectDialog(Clone)"), "nextButton"));
            Episode();
            Step("SuccessCardGame", "SuccessCardScene", "_timeKeeper/_schedule/_closeButton");
            // A later start offers the run again: its abort asks once more, and a cancel there goes back to resuming it.
            StartAgain();
            foreach (var (title, button) in new[] { ("Resume", "cancelButton"), ("Abort", "cancelButton"), ("Resume", "okButton") })
            {
                Until(() => Root("MyPage", "OkCancelDialog(Clone)") != null && Text(Root("MyPage", "OkCancelDialog(Clone)"), "titleText") == title);
                Click(Find(Root("MyPage", "OkCancelDialog(Clone)"), button));
            }
            Step("SuccessCardGame", "SuccessCardScene", "_timeKeeper/_schedule/_closeButton");
            for (int turn = 0; turn < 6; turn++)
            {
                // Two cards a turn: a card that can't be played alone takes the other with it.
                Run(8f);
                game = Root("SuccessCardGame", "SuccessCardScene");
                Click(Find(game, "_hand/_choiceButton"));
                Click(Find(game, "_hand#1/_choiceButton"));
                Click(Find(game, "_cardAreaController/_executionButton"));
            }
            Match(false);
            Assert.Equal("Camp", Text(Root("SuccessSectionClear", "SuccessSectionClearScene"), "sectionTitleText"));
            Click(Find(Root("SuccessSectionClear", "SuccessSectionClearScene"), "claimButton"));
            Step("SuccessSkillSelection", "SuccessSkillSelectionScene", "learnerSelectionView/submitButon");
            Step("SuccessSkillSelection", "OkCancelDialog(Clone)", "okButton");
            Step("SuccessResult", "SuccessResultScene", "nextButton");
            Step("SuccessClear", "SuccessClearScene", "nextButton");

            // Each finished run opens a section of the training list: the first chapter's two.
            Step("SuccessPreparation", "SuccessPreparationScene", "commonHeader/GlobalMenuButton");
            Click(Find(Root("SuccessPreparation", "GlobalMenuDialog(Clone)"), "storyListButton"));
            Until(() => Root("StoryListTop", "StoryListTopScene") != null);
            Click(Find(Root("StoryListTop", "StoryListTopScene"), "successStoryButton"));
            Until(() => Root("StoryListSuccess", "StoryListSuccessScene")?.transform.Find("chapter/gridViewController/Content/listItemPrefab(Clone)") != null);
            Click(Find(Root("StoryListSuccess", "StoryListSuccessScene"), "chapter/gridViewController/Content/listItemPrefab(Clone)/button"));
            Until(() => Root("StoryListSuccess", "StoryListSuccessScene").transform.Find("section/gridViewController/Content/listItemPrefab(Clone)#1") != null);
            var sections = Find(Root("StoryListSuccess", "StoryListSuccessScene"), "section/gridViewController/Content");
            Assert.True(Find(sections, "listItemPrefab(Clone)").GetComponent<Button>().interactable);
            Assert.True(Find(sections, "listItemPrefab(Clone)#1").GetComponent<Button>().interactable);
        }

        /// <summary>Turns played with the hand's first card, to the section's match (the section's guides between turns).</summary>
        void Turns(int count, bool guided)
        {
            for (int i = 0; i < count; i++)
            {
                var game = Root("SuccessCardGame", "SuccessCardScene");
                Click(Find(game, "_hand/_choiceButton"));
                Click(Find(game, "_cardAreaController/_executionButton"));
                Run(8f);
                if (guided || i == count - 1)
                {
                    Guides("SuccessCardGame");
                }
            }
        }

        /// <summary>The section's match from its preparation's bonus to the section's clear.</summary>
        void Match(bool guided = true)
        {
            Step("SuccessMatchPreparation", "SuccessMatchPreparationScene", "_bonusAnimationController/_nextButton");
            if (guided)
            {
                Guides("SuccessMatchPreparation");
            }
            Step("SuccessMatchPreparation", "SuccessMatchPreparationScene", "canvas/Pre_SuccessMatchPlayBallButton(Clone)/_playBallButton");
            Step("MatchAnimation", "MatchAnimationScene", "canvas/MatchAnimationVs(Clone)/backgroundBtn");
            Step("MatchAnimation", "MatchAnimationScene", "playballView/uiCanvas/PreMatchIntroGroundAnimation(Clone)/backgroundBtn");
            Step("MatchAnimation", "MatchAnimationScene", "resultView/touchArea");
            Until(() => Root("SuccessSectionClear", "SuccessSectionClearScene") != null);
        }

        /// <summary>A training episode in the story player, its first choice taken, to its end.</summary>
        void Episode()
        {
            Until(() => At(Root("CharagekiMain", "CharagekiMainScene"), "canvas/CharagekiBaseObject/line") != null);
            Click(Find(Root("CharagekiMain", "CharagekiMainScene"), "ButtonScreenTap"));
            Until(() => At(Root("CharagekiMain", "CharagekiMainScene"), "CharagekiSelectorDefault(Clone)") != null);
            Click(Find(Root("CharagekiMain", "CharagekiMainScene"), "CharagekiSelectorDefault(Clone)/selectButtons"));
            Run(1f);
            Click(Find(Root("CharagekiMain", "CharagekiMainScene"), "ButtonScreenTap"));
        }

        /// <summary>Taps a scene's guides on page by page until none has shown for three seconds.</summary>
        void Guides(string scene)
        {
            Until(() => Root(scene, "TutorialCommentaryDialog(Clone)") != null);
            for (int quiet = 0; quiet < 3; quiet++)
            {
                while (Root(scene, "TutorialCommentaryDialog(Clone)") != null)
                {
                    Click(Find(Root(scene, "TutorialCommentaryDialog(Clone)"), "nextbutton"));
                    Run(1f);
                    quiet = 0;
                }
                Run(1f);
            }
        }
    }
}

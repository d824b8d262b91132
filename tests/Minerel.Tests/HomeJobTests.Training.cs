using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Minerel.Tests
{
    /// <summary>Job 22 from the player's start: the training's preparation and its guides, the prologue, the card game.</summary>
    public partial class HomeJobTests
    {
        [Fact]
        public void TrainingStartsWithTheSupporterAndPlaysTheRecommendedCards()
        {
            StartAfterTutorial();
            PassLoginBonus();
            Click(Find(Home(), "cinderellaStoryButton/button"));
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
            // The second turn's episode, then the turn passes: four left in the section.
            Episode();
            Until(() => Text(game, "_timeKeeper/_turn") == "4");
            Assert.Equal("18", Text(game, "_sceneTotalScore/_scoreTexts/_score"));
            Assert.Equal("4", Text(game, "_sceneTotalScore/_scoreTexts#1/_score"));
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

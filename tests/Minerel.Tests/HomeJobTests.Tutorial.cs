using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Minerel.Tests
{
    /// <summary>
    /// Job 2 from the player's start: the tutorial from the terms to the home page, following its commentary pages
    /// and guide fingers as a person does: the first match, the tutorial scout, the home page, the order, the second
    /// match, the awakening and the name entry.
    /// </summary>
    public partial class HomeJobTests
    {
        [Fact]
        public void TutorialRunsFromTheTermsToTheHomePageWithTheEnteredName()
        {
            TitleJobTests.Start(TitleJobTests.StartServer(), data, log);
            Step("Tutorial", "TermsOfServiceDialog(Clone)", "acceptTosCheckBox");
            Step("Tutorial", "TermsOfServiceDialog(Clone)", "acceptButton");
            Guide("MatchConfirmation");
            Step("MatchAnimation", "MatchAnimationScene", "canvas/MatchAnimationVs(Clone)/backgroundBtn");
            Step("MatchAnimation", "MatchAnimationScene", "playballView/uiCanvas/PreMatchIntroGroundAnimation(Clone)/backgroundBtn");
            // The first match leaves in its ninth inning for the story and the tutorial's scout.
            Pages("GachaResult");
            Wait(() => { TapShown("GachaResult", "GachaResultScene", "gachaAnimation/fullScreenButton"); return Root("GachaResult", "TutorialCommentaryDialog(Clone)") != null; });
            var drawn = Minerel.Manager.TutorialManager.I.GachaResult;
            Pages("GachaResult");
            Guide("MyPage");
            Guide("MatchTop");
            Guide("MatchConfirmation");
            Guide("OrderComposition");
            Finger("OrderComposition");
            Guide("OrderComposition");
            Guide("MatchConfirmation");
            Step("MatchAnimation", "MatchAnimationScene", "canvas/MatchAnimationVs(Clone)/backgroundBtn");
            Step("MatchAnimation", "MatchAnimationScene", "playballView/uiCanvas/PreMatchIntroGroundAnimation(Clone)/backgroundBtn");
            Step("MatchAnimation", "MatchAnimationScene", "resultView/touchArea");
            // The result counts up before a tap shows its drops and the yell reward.
            Wait(() => Root("MatchResult", "MatchResultScene") != null);
            Run(5f);
            Step("MatchResult", "MatchResultScene", "buttonFullScreen");
            Guide("MatchResult");
            Guide("CharacterAwakening");
            Finger("CharacterAwakening");
            // The materials' stars play before the awakening itself, which a tap skips.
            Run(5f);
            Step("CharacterAwakening", "CharacterAwakeningScene", "fullScreenButton");
            Finger("AwakeningResult");

            Wait(() => Root("Tutorial", "TutorialScene")?.transform.Find("registerPlayer")?.gameObject.activeInHierarchy == true);
            var entry = Find(Root("Tutorial", "TutorialScene"), "registerPlayer");
            Tap.Type(Find(entry, "userName"), "Rin");
            Tap.Type(Find(entry, "schoolName"), "Minami");
            Click(Find(entry, "confirmButton"));
            Step("Tutorial", "RegisterPlayerDataConfirmDialog(Clone)", "confirmButton");
            PassLoginBonus();
            Assert.Equal("Minami高校", Text(Home(), "commonHeader/RankActLeft/schoolNameText"));
            Assert.Contains("UpdateTutorialTask", log);
            Assert.Equal("Rin", Minerel.Manager.Player.User.Get.user.fullName);

            // The server has the tutorial finished and the scouted character; the next start goes to the home page.
            var progress = new Minerel.Network.GetTutorialProgressTask();
            var characters = new Minerel.Network.CharactersTask();
            bool done = false;
            var info = new Minerel.Manager.NetworkManager.TaskListInfo(new System.Collections.Generic.List<Minerel.Network.ApiTask> { progress, characters });
            info.OnSuccess += () => done = true;
            Minerel.Manager.NetworkManager.I.Connect(info);
            Until(() => done);
            Assert.True(progress.GetResult().finished);
            Assert.Contains(Minerel.Manager.Player.Character.Characters, c => c.characterId == drawn.characterId);
            StartAgain();
            Home();
            Assert.False(SceneManager.GetSceneByName("Tutorial").isLoaded);
        }

        readonly System.Collections.Generic.HashSet<GameObject> followed = new System.Collections.Generic.HashSet<GameObject>();

        /// <summary>Waits, tapping any story on the way through to its end (its first choice where it asks).</summary>
        void Wait(System.Func<bool> condition)
        {
            Until(() =>
            {
                var choice = Root("CharagekiMain", "CharagekiMainScene")?.GetComponentsInChildren<Button>().FirstOrDefault(b => b.name == "selectButtons");
                if (choice != null && Tap.Click(choice.gameObject))
                {
                    Run(0.5f);
                }
                TapShown("CharagekiMain", "CharagekiMainScene", "ButtonScreenTap");
                return condition();
            });
        }

        /// <summary>Taps a button once it shows.</summary>
        void Step(string scene, string root, string path)
        {
            Wait(() => Root(scene, root)?.transform.Find(path)?.gameObject.activeInHierarchy == true);
            Click(Find(Root(scene, root), path));
        }

        void TapShown(string scene, string root, string path)
        {
            var target = Root(scene, root)?.transform.Find(path);
            if (target != null && target.gameObject.activeInHierarchy)
            {
                Click(target.gameObject);
                Run(0.5f);
            }
        }

        /// <summary>The commentary pages, then the guide finger's target.</summary>
        void Guide(string scene)
        {
            Pages(scene);
            Finger(scene);
        }

        void Pages(string scene)
        {
            Step(scene, "TutorialCommentaryDialog(Clone)", "nextbutton");
            while (Root(scene, "TutorialCommentaryDialog(Clone)") != null)
            {
                TapShown(scene, "TutorialCommentaryDialog(Clone)", "nextbutton");
                Run(0.5f);
            }
        }

        /// <summary>The guide finger shows a copy of its target over the screen; a tap on the new copy goes on.</summary>
        void Finger(string scene)
        {
            GameObject target = null;
            Wait(() => (target = Root(scene, "TutorialGuideFingerDialog(Clone)")?.transform.Cast<Transform>()
                .LastOrDefault(t => t.name.EndsWith("(Clone)") && t.gameObject.activeInHierarchy && !followed.Contains(t.gameObject))?.gameObject) != null);
            followed.Add(target);
            Click(target);
            Run(1f);
        }
    }
}

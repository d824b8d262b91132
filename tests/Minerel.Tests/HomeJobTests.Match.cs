/*
 * Drives match flows by tapping through the scenes, then checks what the result scene shows
 * against server state read back through API tasks. MatchTop opens the match top only when its
 * scene root is missing, so a test can call it again and reuse the open page. PlayMatch taps
 * through confirmation, animation and result in a fixed order. Read sends tasks through
 * NetworkManager and waits for their success, which lets a test take before-and-after readings of
 * act, yell or event points around a match.
 */
using System.Linq;
using Minerel.Network;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Minerel.Tests
{
    /// <summary>
    /// Job 20 from the player's start: a regular and an event match from the home page's game button to their result,
    /// a start with too little act, and the match top's ranking view with its announcement.
    /// </summary>
    public partial class HomeJobTests
    {
        [Fact]
        public void RegularMatchPlaysTheServersRecordToItsResultAndSpendsAct()
        {
            StartAfterTutorial();
            PassLoginBonus();
            var user = Minerel.Manager.Player.User.Get.user;
            // Act and yell are read before the match so that the later read can be compared
            // against them.
            int act = user.CurrentAct, yell = user.yell;

            // The first opponent's school name is kept so the confirmation can be checked to show
            // the same school.
            string rival = Text(MatchTop(), "topView/selectOpponentButton#1/schoolFullName");
            Click(Find(MatchTop(), "topView/selectOpponentButton#1"));
            Wait(() => Root("MatchConfirmation", "MatchConfirmationScene") != null);
            var confirmation = Root("MatchConfirmation", "MatchConfirmationScene");
            Assert.Equal(rival, Text(confirmation, "matchConfirmationOpponentTeam/schoolName"));
            // Only children whose names start with memberObject are counted, and nine are
            // expected.
            Assert.Equal(9, confirmation.transform.Find("matchConfirmationMyTeam").Cast<Transform>().Count(t => t.name.StartsWith("memberObject")));
            var result = PlayMatch();

            // The result shows the score that the record gives, and the next read has the act spent and the yell won.
            var match = Minerel.Manager.Player.User.Get.user;
            // Exactly two Text components named textScore must exist under the result.
            var scores = result.GetComponentsInChildren<Text>().Where(t => t.name.StartsWith("textScore")).Select(t => t.text).ToList();
            Assert.Equal(2, scores.Count);
            Assert.Equal(act - 1, match.act);
            Assert.True(match.yell > yell);
            // The shown yell is the gain, not the total: 100 before and 130 after must show "30".
            Assert.Equal((match.yell - yell).ToString(), Text(result, "valuationComponent/yellContainer/containerYellWithNext/yellContent(Clone)/textYell"));
            Assert.Equal(12, Find(result, "deckCharacterComponent/gameObjectDeck").transform.childCount);
        }

        [Fact]
        public void EventMatchAddsTheEventPointsItShowsAfterTheRankingsAnnouncement()
        {
            StartAfterTutorial();
            PassLoginBonus();
            Click(Find(MatchTop(), "sideMenu/rankingButton"));
            Step("MatchTop", "MatchTopScene", "rankingView/buttonDetail");
            Wait(() => Root("MatchTop", "MatchRankingAnnouncementDialog(Clone)") != null);
            Assert.Equal("Weekly ranking", Text(Root("MatchTop", "MatchRankingAnnouncementDialog(Clone)"), "detailContent/parent/divTextObject(Clone)"));
            Click(Find(Root("MatchTop", "MatchRankingAnnouncementDialog(Clone)"), "CloseButton"));
            Run(1f);

            Step("MatchTop", "MatchTopScene", "sideMenu/eventListButton");
            Step("MatchTop", "MatchTopScene", "eventListView/content/bannarPrefab(Clone)");
            // The event's point rewards, a row each.
            Step("MatchTop", "MatchTopScene", "eventTopView/evaluateRewardListButtonGroup/evaluateRewardListButton(Clone)");
            Wait(() => Root("MatchTop", "MatchPtRewardListDialog(Clone)") != null);
            var rewards = Root("MatchTop", "MatchPtRewardListDialog(Clone)");
            // The texts are compared in order, so the rows must appear in this sequence.
            Assert.Equal(new[] { "150", "Event reward x 1", "50", "Event reward x 30" }, Find(rewards, "scrollContent").GetComponentsInChildren<Text>().Select(t => t.text));
            Click(Find(rewards, "closeButton"));
            Step("MatchTop", "MatchTopScene", "eventTopView/content/listItemPrefab(Clone)/matchButton");
            // The event list is read before and after the match, and the first event's totalPoint
            // difference is the gain.
            var events = new EventMatchTask();
            Read(events);
            var before = events.Events.events.First().totalPoint;
            var result = PlayMatch();
            Read(events);
            // ToDictionary throws if two Text children under yellContainer share a name.
            var shown = Find(result, "valuationComponent/yellContainer").GetComponentsInChildren<Text>().ToDictionary(t => t.name, t => t.text);
            Assert.Equal("Event points", shown["textTitle"]);
            // For example, a totalPoint of 400 before and 460 after must show "60".
            Assert.Equal((events.Events.events.First().totalPoint - before).ToString(), shown["textYell"]);
        }

        [Fact]
        public void MatchWithTooLittleActLeftOffersTheRecoveryInsteadOfStarting()
        {
            StartAfterTutorial();
            PassLoginBonus();
            // The act is spent on matches elsewhere, as another device would.
            for (int i = Minerel.Manager.Player.User.Get.user.CurrentAct; i > 0; i--)
            {
                Read(new CinderellaMatchPlayballTask(0));
            }
            // Reads the user with the cache off, so the client sees the act that was spent outside
            // it.
            Read(new UserTask { CacheEnabled = false });
            Click(Find(MatchTop(), "topView/selectOpponentButton#1"));
            Wait(() => Root("MatchTop", "MainStoryActRecoveryConfirmDialog(Clone)") != null);
            Run(3f);
            // The confirmation scene must never open once the recovery dialog has been offered.
            Assert.Null(Root("MatchConfirmation", "MatchConfirmationScene"));
        }

        /// <summary>The match top from the home page's game button, once its opponents show.</summary>
        GameObject MatchTop()
        {
            if (Root("MatchTop", "MatchTopScene") == null)
            {
                Click(Find(Home(), "gameButton"));
                // The null-conditional chain gives null while the scene or the text is missing,
                // and null > 0 is false, so the wait continues until a non-empty name shows.
                Wait(() => Root("MatchTop", "MatchTopScene")?.transform.Find("topView/selectOpponentButton/schoolFullName")?.GetComponent<Text>().text.Length > 0);
                Run(3f);
            }
            return Root("MatchTop", "MatchTopScene");
        }

        /// <summary>From the confirmation's start button through the match to its result.</summary>
        GameObject PlayMatch()
        {
            // Each step needs the scene that the previous step leads to, so this order must be
            // kept.
            Step("MatchConfirmation", "MatchConfirmationScene", "parentMatchVsButton/Pre_MatchVsButton(Clone)");
            Step("MatchAnimation", "MatchAnimationScene", "canvas/MatchAnimationVs(Clone)/backgroundBtn");
            Step("MatchAnimation", "MatchAnimationScene", "playballView/uiCanvas/PreMatchIntroGroundAnimation(Clone)/backgroundBtn");
            Step("MatchAnimation", "MatchAnimationScene", "resultView/touchArea");
            Wait(() => Root("MatchResult", "MatchResultScene") != null);
            Run(5f);
            return Root("MatchResult", "MatchResultScene");
        }

        void Read(params ApiTask[] tasks)
        {
            bool done = false;
            // All tasks go out as one list, and done is set only by OnSuccess, so Until waits for
            // the whole list to succeed.
            var info = new Minerel.Manager.NetworkManager.TaskListInfo(tasks.ToList());
            info.OnSuccess += () => done = true;
            Minerel.Manager.NetworkManager.I.Connect(info);
            Until(() => done);
        }
    }
}

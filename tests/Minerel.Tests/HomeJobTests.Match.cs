using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Minerel.Tests
{
    /// <summary>Job 20 from the player's start: a regular match from the home page's game button to its result.</summary>
    public partial class HomeJobTests
    {
        [Fact]
        public void RegularMatchPlaysTheServersRecordToItsResultAndSpendsAct()
        {
            StartAfterTutorial();
            PassLoginBonus();
            // The name the tutorial's entry gives, which the scoreboard shows.
            bool named = false;
            var info = new Minerel.Manager.NetworkManager.TaskListInfo(new Minerel.Network.UserUpdateTask(
                new Minerel.Network.UserUpdateTask.RequestParameter("Rin", "Minami", 0, 0)));
            info.OnSuccess += () => named = true;
            Minerel.Manager.NetworkManager.I.Connect(info);
            Until(() => named);
            var user = Minerel.Manager.Player.User.Get.user;
            int act = user.CurrentAct, yell = user.yell;

            Click(Find(Home(), "gameButton"));
            Wait(() => Root("MatchTop", "MatchTopScene")?.transform.Find("topView/selectOpponentButton/schoolFullName")?.GetComponent<Text>().text.Length > 0);
            string rival = Text(Root("MatchTop", "MatchTopScene"), "topView/selectOpponentButton#1/schoolFullName");
            Run(3f);
            Click(Find(Root("MatchTop", "MatchTopScene"), "topView/selectOpponentButton#1"));
            Wait(() => Root("MatchConfirmation", "MatchConfirmationScene") != null);
            var confirmation = Root("MatchConfirmation", "MatchConfirmationScene");
            Assert.Equal(rival, Text(confirmation, "matchConfirmationOpponentTeam/schoolName"));
            Assert.Equal(9, confirmation.transform.Find("matchConfirmationMyTeam").Cast<Transform>().Count(t => t.name.StartsWith("memberObject")));
            Step("MatchConfirmation", "MatchConfirmationScene", "parentMatchVsButton/Pre_MatchVsButton(Clone)");
            Step("MatchAnimation", "MatchAnimationScene", "canvas/MatchAnimationVs(Clone)/backgroundBtn");
            Step("MatchAnimation", "MatchAnimationScene", "playballView/uiCanvas/PreMatchIntroGroundAnimation(Clone)/backgroundBtn");
            Step("MatchAnimation", "MatchAnimationScene", "resultView/touchArea");
            Wait(() => Root("MatchResult", "MatchResultScene") != null);
            Run(5f);

            // The result shows the score that the record gives, and the next read has the act spent and the yell won.
            var result = Root("MatchResult", "MatchResultScene");
            var match = Minerel.Manager.Player.User.Get.user;
            var scores = result.GetComponentsInChildren<Text>().Where(t => t.name.StartsWith("textScore")).Select(t => t.text).ToList();
            Assert.Equal(2, scores.Count);
            Assert.Equal(act - 1, match.act);
            Assert.True(match.yell > yell);
            Assert.Equal((match.yell - yell).ToString(), Text(result, "valuationComponent/yellContainer/containerYellWithNext/yellContent(Clone)/textYell"));
        }
    }
}

/*
 * Drives the game's screens end to end as a player would, then asserts on on-screen texts and
 * loaded scene roots. Each test starts a new player through the tutorial, passes the login bonus
 * and works from the home page. All helpers go through the same few steps: Root picks an active
 * root object of a loaded scene, Find walks a slash path under it, Click taps and lets a tenth of
 * a second of frames run, Run steps a fixed number of frames, and Until steps frames in real time
 * until a condition holds. Each instance owns a temporary data folder and a list of Unity log
 * lines, which Until prints when it gives up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Minerel.GUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Minerel.Tests
{
    /// <summary>
    /// Jobs 3 to 6 from the player's start: the day's login bonus, the home page and its menu, the notices, the gift
    /// box and the item list, tapped as a person does after the tutorial.
    /// </summary>
    public partial class HomeJobTests : IDisposable
    {
        /// <summary>
        /// The Guid makes the folder unique to this test instance, so no test reads another's saved
        /// player; StartAgain reuses it to play a restart.
        /// </summary>
        readonly string data = Path.Combine(Path.GetTempPath(), "minerel-home-" + Guid.NewGuid().ToString("N"));
        readonly List<string> log = new List<string>();
        /// <summary>
        /// Kept in a field so that Dispose removes the same delegate it added.
        /// </summary>
        readonly Application.LogCallback hook;

        public HomeJobTests()
        {
            // Only the message text is kept; the stack trace and type are dropped.
            hook = (condition, stackTrace, type) => { lock (log) log.Add(condition); };
            Application.logMessageReceived += hook;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= hook;
            EngineLoop.Reset();
            Minerel.Manager.Player.Clear();
            // DirectoryNotFoundException derives from IOException, so a folder that was never made
            // is ignored here as well.
            try { Directory.Delete(data, true); } catch (IOException) { }
        }

        [Fact]
        public void LoginBonusShowsTodayAndTomorrowThenTheNoticesOpen()
        {
            StartAfterTutorial();
            // PassLoginBonus answers the today and tomorrow count texts in that order.
            Assert.Equal(("× 500", "× 10"), PassLoginBonus());
            Click(Find(Home(), "announcementButton"));
            Until(() => Root("Announcement", "AnnouncementScene") != null);
            var notices = Root("Announcement", "AnnouncementScene");
            // "#1" makes Find take the second child of that name, so both notice rows are reached
            // by the same clone name.
            foreach (var (row, title) in new[] { ("announcementContent(Clone)", "Welcome"), ("announcementContent(Clone)#1", "Spring event") })
            {
                // Checked again on each pass, so a tap never lands before both rows exist,
                // including after coming back from a detail.
                Until(() => notices.transform.Find("announcementIndexObject/contentRange").childCount == 2);
                Click(Find(notices, "announcementIndexObject/contentRange/" + row + "/detailButton"));
                Run(1f);
                Assert.Equal(title, Text(notices, "announcementDetailObject/parent/announcementTitleObject(Clone)/titleText"));
                Click(Find(notices, "backButton"));
                Run(1f);
            }

            // The bonus went to the gift box.
            Click(Find(notices, "closeButton"));
            Click(Find(Home(), "presentButton"));
            Until(() => Root("Gift", "GiftScene") != null);
            var rows = Find(Root("Gift", "GiftScene"), "unreceivedView/gridViewController/Content");
            Until(() => rows.transform.childCount > 0);
            Assert.Contains(rows.GetComponentsInChildren<Text>(), t => t.name == "description" && t.text == "login bonus");
        }

        [Fact]
        public void HomePageShowsThePlayerAndItsMenuOpensTheScreens()
        {
            StartAfterTutorial();
            PassLoginBonus();
            var home = Home();
            Assert.Equal("10/10", Text(home, "commonHeader/RankActLeft/actGaugeText"));
            Assert.Equal("500", Text(home, "commonHeader/StarCoin/starText"));
            Assert.Equal("10000", Text(home, "commonHeader/StarCoin/coinText"));
            Assert.Equal("Favourite", Text(home, "characterView/characterType"));
            // The favourite (character 1, profile 1) speaks one of its card or profile lines.
            Until(() => Minerel.Manager.AudioManager.I.GetComponents<CriAtomSource>()
                .Any(s => s.cueName != null && (s.cueName.StartsWith("character_000001_") || s.cueName.StartsWith("profile_001_"))));
            // Full screen leaves the character alone on the page; a tap on the ground brings the rest back.
            Click(Find(home, "characterView/fullScreen"));
            Assert.False(Find(home, "commonHeader").activeSelf);
            Click(Find(home, "characterView/screenButton"));
            Assert.True(Find(home, "commonHeader").activeSelf);

            // Each entry of the global menu opens its screen, the menu opened from the header of the screen before.
            string at = "MyPage";
            // Each tuple is the menu entry, the scene it should load and that scene's root; two
            // entries expect the Help scene.
            foreach (var (entry, scene, root) in new[] { ("gameButton", "MatchTop", "MatchTopScene"),
                ("storyListButton", "StoryListTop", "StoryListTopScene"), ("characterMenuButton", "CharacterMenu", "CharacterMenuScene"),
                ("scoutButton", "GachaTop", "GachaTopScene"), ("shopButton", "Shop", "ShopScene"), ("itemButton", "ItemList", "ItemListScene"),
                ("profileButton", "UserStatusTop", "UserStatusTopScene"), ("characterProfileButton", "Help", "HelpScene"),
                ("modelChangeButton", "ModelChangeIssue", "ModelChangeIssueScene"), ("helpButton", "Help", "HelpScene"),
                ("cinderellaStoryButton", "SuccessPreparation", "SuccessPreparationScene"), ("myPageButton", "MyPage", "MyPageScene") })
            {
                // The menu button is looked up by name anywhere under the current scene's roots
                // instead of by a path.
                Click(SceneManager.GetSceneByName(at).GetRootGameObjects().SelectMany(r => r.GetComponentsInChildren<Transform>())
                    .First(t => t.name == "GlobalMenuButton").gameObject);
                Until(() => Root(at, "GlobalMenuDialog(Clone)") != null);
                Click(Find(Root(at, "GlobalMenuDialog(Clone)"), entry));
                Until(() => Root(scene, root) != null);
                Run(1f);
                // The next menu is opened from the screen just reached.
                at = scene;
            }
            // The last entry returns to MyPage; Home fails the test after 30 seconds if the page
            // never settles.
            Home();
        }

        [Fact]
        public void GiftsReceivedOneAndAllMoveToTheHistory()
        {
            StartAfterTutorial();
            PassLoginBonus();
            Click(Find(Home(), "presentButton"));
            Until(() => Root("Gift", "GiftScene")?.transform.Find("unreceivedView/gridViewController/Content")?.childCount > 0);
            var gifts = Root("Gift", "GiftScene");
            var rows = Find(gifts, "unreceivedView/gridViewController/Content");
            // The unreceived count before any receiving; the history is later expected to hold
            // exactly this many.
            int count = rows.transform.childCount;
            // Single fails unless exactly one text reads "Stars x100"; its parent is taken as that
            // gift's row.
            var stars = rows.GetComponentsInChildren<Text>().Single(t => t.text == "Stars x100").transform.parent.gameObject;
            string before = Text(gifts, "commonHeader/StarCoinWithChacterCapacity/starText");

            Click(Find(stars, "receiveButton"));
            Until(() => Root("Gift", "OkCancelDialog(Clone)") != null);
            // Read before the tap, so if the header showed 500 it must now show 600, and the total
            // count text must be one lower.
            Assert.Equal((int.Parse(before) + 100).ToString(), Text(gifts, "commonHeader/StarCoinWithChacterCapacity/starText"));
            Assert.Equal((count - 1).ToString(), Text(gifts, "unreceivedView/giftTotalCountText"));
            Click(Find(Root("Gift", "OkCancelDialog(Clone)"), "okButton"));

            // The fifth child named omniButton; after it and its dialog the unreceived count must
            // read 0.
            Click(Find(gifts, "unreceivedView/omniButton#4"));
            Until(() => Root("Gift", "OkCancelDialog(Clone)") != null);
            Assert.Equal("0", Text(gifts, "unreceivedView/giftTotalCountText"));
            Click(Find(Root("Gift", "OkCancelDialog(Clone)"), "okButton"));

            Click(Find(gifts, "unreceivedView/historyButton"));
            Until(() => Find(gifts, "historyView").activeSelf && Text(gifts, "historyView/giftTotalCountText") == count.ToString());
            Assert.Contains(Find(gifts, "historyView/gridViewController/Content").GetComponentsInChildren<Text>(), t => t.text == "Stars x100");
        }

        [Fact]
        public void ItemsListByNameWithCountsAndTabsFilter()
        {
            StartAfterTutorial();
            PassLoginBonus();
            Click(Find(Home(), "commonHeader/GlobalMenuButton"));
            Until(() => Root("MyPage", "GlobalMenuDialog(Clone)") != null);
            Click(Find(Root("MyPage", "GlobalMenuDialog(Clone)"), "itemButton"));
            Until(() => Root("ItemList", "ItemListScene")?.transform.Find("listView/gridViewController/Content")?.childCount > 0);
            var list = Root("ItemList", "ItemListScene");
            // Reads name and count texts in view order, so the arrays below check the sort order
            // and the counts together.
            Func<string[]> shown = () => Find(list, "listView/gridViewController/Content").GetComponentsInChildren<Text>()
                .Where(t => t.name == "itemName" || t.name == "count").Select(t => t.text).ToArray();
            Assert.Equal(new[] { "Scout Ticket", "1", "Flower Crystal", "3", "Energy Drink", "2", "Soul stone (S)", "20",
                "Soul stone (M)", "5", "Soul stone (L)", "1" }, shown());

            // Each tab's result is asserted right after its click, with only the frames Click runs
            // in between.
            Click(Find(list, "listView/ticket"));
            Assert.Equal(new[] { "Scout Ticket", "1" }, shown());
            Click(Find(list, "listView/awakening"));
            Assert.Equal(new[] { "Flower Crystal", "3" }, shown());
            Click(Find(list, "listView/others"));
            Assert.Equal(new[] { "Energy Drink", "2", "Soul stone (S)", "20", "Soul stone (M)", "5", "Soul stone (L)", "1" }, shown());
        }

        /// <summary>The day's bonus, tapped through its today and tomorrow steps; answers the two rewards it showed.</summary>
        (string today, string tomorrow) PassLoginBonus()
        {
            // The stamp goes on today's reward once the view takes taps.
            Until(() => Root("LoginBonus", "LoginBonusScene")?.transform.Find("nomalView/todayStamp").gameObject.activeSelf == true);
            // Read only after the today stamp is active, which is the sign that the view takes
            // taps.
            var bonus = Root("LoginBonus", "LoginBonusScene");
            // Both texts are taken before any tap moves the view on.
            var shown = (Text(bonus, "nomalView/todayNumText"), Text(bonus, "nomalView/tomorrowNumText"));
            // The first tap and a second of frames pass the today step; the second tap passes the
            // tomorrow step.
            Click(Find(bonus, "nomalView/touchArea"));
            Run(1f);
            Click(Find(bonus, "nomalView/touchArea"));
            return shown;
        }

        /// <summary>A new player's first start, played through the tutorial to the home page.</summary>
        void StartAfterTutorial()
        {
            // Clears the audio flag a previous test may have left set, before the tutorial plays.
            NewAudio();
            PlayTutorial();
        }

        /// <summary>A later start of the program with the same data folder.</summary>
        void StartAgain()
        {
            // A restart is played as a process would see it: engine loop reset, audio flag
            // cleared, token expiry zeroed, and the player program started on the same data
            // folder. The title's logo and attention screens are tapped only if they show, with
            // fixed runs of frames between, and the start button is clicked twice, one second
            // apart.
            EngineLoop.Reset();
            OAuth2MacRails.OAuth2MacToken.Instance.ExpireAt = 0;
            NewAudio();
            EngineLoop.DataFolder = data;
            Minerel.Player.Program.Start(typeof(SceneManifest).Assembly);
            Run(3.5f);
            var title = Root("Title", "TitleScene");
            TitleJobTests.TapIfShown(title, "logoView/screenButton");
            Run(5.5f);
            TitleJobTests.TapIfShown(title, "attentionView/screenButton");
            Run(2.5f);
            Click(Find(title, "startButton"));
            Run(1f);
            Click(Find(title, "startButton"));
        }

        /// <summary>A new process sets up its audio again (the audio manager marks its setup done in a static).</summary>
        static void NewAudio()
        {
            // The private static is reached by name; if it were renamed, GetField would answer
            // null and SetValue would throw NullReferenceException.
            typeof(Minerel.Manager.AudioManager).GetField("isReady", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        }

        /// <summary>The home page once it has read the player and its dialogs (apologies, the day's notices, the
        /// training guide) are tapped away.</summary>
        GameObject Home()
        {
            // A non-empty star count is taken as the sign that the page has read the player.
            Until(() => Root("MyPage", "MyPageScene")?.transform.Find("commonHeader/StarCoin/starText")?.GetComponent<Text>().text.Length > 0);
            // Ends only after three seconds in a row with none of the listed dialogs shown; any
            // click resets the count. A dialog tapped in the second second keeps the loop going to
            // at least the fifth.
            for (int quiet = 0; quiet < 3; )
            {
                Run(1f);
                quiet++;
                foreach (var (scene, root, button) in new[] { ("MyPage", "OkCancelDialog(Clone)", "okButton"),
                    ("Announcement", "AnnouncementScene", "closeButton"), ("MyPage", "TutorialCommentaryDialog(Clone)", "nextbutton") })
                {
                    if (Root(scene, root) != null)
                    {
                        Click(Find(Root(scene, root), button));
                        quiet = 0;
                    }
                }
            }
            return Root("MyPage", "MyPageScene");
        }

        internal static string Text(GameObject root, string path)
        {
            return Find(root, path).GetComponent<Text>().text;
        }

        internal static GameObject Root(string scene, string name)
        {
            var found = SceneManager.GetSceneByName(scene);
            // An unloaded scene gives null rather than an error, and an inactive root with the
            // same name is skipped.
            return found.isLoaded ? found.GetRootGameObjects().FirstOrDefault(r => r.name == name && r.activeInHierarchy) : null;
        }

        /// <summary>The object at a path as the player names it, "name#1" for the second of one name.</summary>
        internal static GameObject Find(GameObject root, string path)
        {
            // The path is the assertion message, so a failure names what was sought.
            Assert.True(root != null, path);
            var at = root.transform;
            foreach (var name in path.Split('/'))
            {
                // A "#" at index 0 is not a mark; "row#1" gives the name "row" and Skip(1), while
                // a suffix that is not a number makes int.Parse throw.
                int mark = name.LastIndexOf('#');
                string plain = mark > 0 ? name.Substring(0, mark) : name;
                int nth = mark > 0 ? int.Parse(name.Substring(mark + 1)) : 0;
                // Only direct children are searched at each step; once one step misses, null is
                // carried through the rest so the assert below reports the whole path.
                at = at?.Cast<Transform>().Where(c => c.name == plain).Skip(nth).FirstOrDefault();
            }
            Assert.True(at != null, path);
            return at.gameObject;
        }

        static void Click(GameObject target)
        {
            // Passes when Tap.Click reports a tap or when the target carries an OmniButton.
            Assert.True(Tap.Click(target) || target.GetComponents<OmniButton>().Length > 0, target.name);
            Run(0.1f);
        }

        internal static void Run(float seconds)
        {
            // Frames are rounded from seconds: with FrameSeconds at 1/60, Run(1f) steps 60 frames.
            // No real time passes, unlike Until.
            for (int i = 0; i < Mathf.RoundToInt(seconds / EngineLoop.FrameSeconds); i++)
            {
                EngineLoop.Step();
            }
        }

        /// <summary>Steps frames until the condition holds; the server answers in real time, so frames wait a little.</summary>
        void Until(Func<bool> condition)
        {
            // The limit is in wall-clock time, not frames, because the server answers in real
            // time.
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed > TimeSpan.FromSeconds(30))
                {
                    // Assert.Fail throws, so this ends the wait and shows the last 40 log lines.
                    lock (log) Assert.Fail("waited in vain; the log:\n" + string.Join("\n", log.TakeLast(40)));
                }
                EngineLoop.Step();
                // The two-millisecond sleep per frame lets server replies arrive between frames.
                Thread.Sleep(2);
            }
        }
    }
}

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
using static Minerel.Tests.HomeJobTests;

namespace Minerel.Tests
{
    /// <summary>
    /// Jobs 7 to 10 and 18 from the player's start, tapped as a person does after the tutorial: the profile, help and
    /// options, device transfer, maintenance and the shop.
    /// </summary>
    public class MenuJobTests : IDisposable
    {
        readonly string data = Path.Combine(Path.GetTempPath(), "minerel-menu-" + Guid.NewGuid().ToString("N"));
        readonly string other = Path.Combine(Path.GetTempPath(), "minerel-menu-" + Guid.NewGuid().ToString("N"));
        readonly List<string> log = new List<string>();
        readonly Application.LogCallback hook;

        public MenuJobTests()
        {
            hook = (condition, stackTrace, type) => { lock (log) log.Add(condition); };
            Application.logMessageReceived += hook;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= hook;
            EngineLoop.Reset();
            Minerel.Manager.Player.Clear();
            foreach (var folder in new[] { data, other })
            {
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }

        [Fact]
        public void ProfileChangesNameAndSuffixAndShowsThemAfterARestart()
        {
            StartAfterTutorial();
            var profile = Menu("profileButton", "UserStatusTop", "UserStatusTopScene");
            Assert.Equal(Minerel.Manager.BirthdayManager.GetKantokuBirthdayDateTime().ToString("MMMM d"), Text(profile, "view/showView/userStatus/birthDay"));
            Click(Find(profile, "view/changeStatusButton"));
            Click(Find(profile, "view/changeView/okButton"));
            Assert.Equal("Enter a school name.", Text(Until("UserStatusTop", "OkCancelDialog(Clone)"), "descriptionText"));
            Click(Find(Root("UserStatusTop", "OkCancelDialog(Clone)"), "okButton"));

            Assert.True(Tap.Type(Find(profile, "view/changeView/userName"), "Mori"));
            Assert.True(Tap.Type(Find(profile, "view/changeView/schoolName"), "Minato"));
            string suffix = Text(profile, "view/changeView/schoolSuffixes/listView/item#1");
            Click(Find(profile, "view/changeView/schoolSuffixes/listView/item#1"));
            Click(Find(profile, "view/changeView/okButton"));
            Assert.Equal("The profile was changed.", Text(Until("UserStatusTop", "OkCancelDialog(Clone)"), "descriptionText"));

            Launch(data);
            profile = Menu("profileButton", "UserStatusTop", "UserStatusTopScene");
            Assert.Equal(("Mori", "Minato", suffix), (Text(profile, "view/showView/userStatus/userName"),
                Text(profile, "view/showView/userStatus/userSchoolName"), Text(profile, "view/showView/userStatus/userSchoolSuffixText")));
        }

        [Fact]
        public void HelpOpensACategoryAndAPageAndGoesBackAndOptionsAreKept()
        {
            StartAfterTutorial();
            var help = Menu("helpButton", "Help", "HelpScene");
            Click(Find(help, "helpView/buttonPlay"));
            Assert.Equal("Getting started", Text(help, "helpView/scrollContentSize/buttonBase(Clone)"));
            Click(Find(help, "helpView/scrollContentSize/buttonBase(Clone)"));
            Run(0.5f);
            Click(Find(help, "helpView/scrollContentSize/buttonBase(Clone)#1"));
            Run(0.5f);
            Assert.Equal("Act", Text(help, "helpView/scrollContentSizeHowToPlay/howToHelpTitle(Clone)"));
            EngineLoop.PressKey(KeyCode.Escape);
            Run(0.5f);
            Assert.False(Find(help, "helpView/scrollContentSizeHowToPlay").activeInHierarchy);
            Assert.Equal(new[] { "Home page", "Act" }, Find(help, "helpView/scrollContentSize").GetComponentsInChildren<Text>().Select(t => t.text));

            var options = Menu("optionButton", "Help", "MenuConfigDialog(Clone)");
            Assert.True(Tap.Slide(Find(options, "BgmSlider").GetComponent<Slider>(), 0.2f));
            Click(Find(options, "messageFastButton"));
            Click(Find(options, "closeButton"));
            Launch(data);
            options = Menu("optionButton", "MyPage", "MenuConfigDialog(Clone)");
            Assert.Equal(0.2f, Find(options, "BgmSlider").GetComponent<Slider>().value);
            Assert.True(Find(options, "messageFastButtonIcon").activeSelf);
        }

        [Fact]
        public void TransferCodeIsIssuedAndAFreshDeviceTakesTheAccountOver()
        {
            StartAfterTutorial();
            var issue = Menu("modelChangeButton", "ModelChangeIssue", "ModelChangeIssueScene");
            Assert.True(Tap.Type(Find(issue, "inputView/addressField"), "coach@example.com"));
            Assert.True(Tap.Type(Find(issue, "inputView/passwordField"), "pass1234"));
            Assert.True(Tap.Type(Find(issue, "inputView/passConfirmField"), "pass1235"));
            Click(Find(issue, "inputView/submitButton"));
            Assert.Equal("The password is wrong.", Text(Until("ModelChangeIssue", "OkCancelDialog(Clone)"), "descriptionText"));
            Click(Find(Root("ModelChangeIssue", "OkCancelDialog(Clone)"), "okButton"));
            Assert.True(Tap.Type(Find(issue, "inputView/passConfirmField"), "pass1234"));
            Run(1f);
            var console = Console.Out;
            var mail = new StringWriter();
            Console.SetOut(mail);
            try
            {
                Click(Find(issue, "inputView/submitButton"));
                Click(Find(Until("ModelChangeIssue", "ModelChangeCommonDialog(Clone)"), "nextButton"));
            }
            finally
            {
                Console.SetOut(console);
            }
            string code = mail.ToString().Split(' ').Last().Trim();
            Assert.True(Tap.Type(Find(issue, "codeAuthView/codeField"), code));
            Click(Find(issue, "codeAuthView/submitButton"));
            Assert.Equal("The mail address is confirmed.", Text(Until("ModelChangeIssue", "OkCancelDialog(Clone)"), "descriptionText"));

            Launch(other, false);
            Click(Find(Root("Title", "TitleScene"), "changeDeviceButton"));
            var input = Until("ModelChangeInput", "ModelChangeInputScene");
            Assert.True(Tap.Type(Find(input, "view/inputView/addressField"), "coach@example.com"));
            Assert.True(Tap.Type(Find(input, "view/inputView/passwordField"), "pass9999"));
            Click(Find(input, "view/inputView/submitButton"));
            Assert.Equal("Error", Text(Until("ModelChangeInput", "OkCancelDialog(Clone)"), "titleText"));
            Click(Find(Root("ModelChangeInput", "OkCancelDialog(Clone)"), "okButton"));
            Assert.True(Tap.Type(Find(input, "view/inputView/passwordField"), "pass1234"));
            Run(1f);
            Click(Find(input, "view/inputView/submitButton"));
            Click(Find(Until("ModelChangeInput", "ModelChangeConfirmDialog(Clone)"), "doButton"));
            Assert.Equal("The account was taken over.", Text(Until("ModelChangeInput", "OkCancelDialog(Clone)"), "descriptionText"));

            // The old device's identifier no longer logs in.
            Launch(data);
            Until("Title", "IdentifierBrokenDialog(Clone)");
        }

        [Fact]
        public void ShopStarPurchaseStaysUnpaidAndAnItemBoughtWithStarsIsAdded()
        {
            StartAfterTutorial();
            Click(Find(Home(), "shopButton"));
            var shop = Until("Shop", "ShopScene");
            Click(Find(shop, "menuModeView/purchaseStar"));
            var birthday = Until("Shop", "BirthdayInputDialog(Clone)");
            Click(Find(birthday, "yearSelector/listView/item#74"));
            Click(Find(birthday, "monthSelector/listView/item#3"));
            Click(Find(birthday, "confirmButton"));
            Click(Find(Until("Shop", "OkCancelDialog(Clone)"), "okButton"));
            Click(Find(Until("Shop", "OkCancelDialog(Clone)"), "cancelButton"));
            Click(Find(Until("Shop", "PurchaseStarDialog(Clone)"), "gridViewController/Content/starItemNormalPrefab(Clone)/purchaseButton"));
            Assert.Equal("Purchase failed", Text(Until("Shop", "OkCancelDialog(Clone)"), "titleText"));
            Click(Find(Root("Shop", "OkCancelDialog(Clone)"), "okButton"));
            Assert.Equal("500", Text(shop, "commonHeader/StarCoinWithChacterCapacity/starText"));

            Click(Find(shop, "menuModeView/purchaseItem"));
            Run(1f);
            Click(Find(shop, "purchaseItemView/gridViewController/Content/purchaseItemIconPrefab(Clone)/purchaseByStarButton"));
            Click(Find(Until("Shop", "PurchaseItemConfirmDialog(Clone)"), "confirmButton"));
            var result = Until("Shop", "PurchaseItemResultDialog(Clone)");
            Assert.Equal(("3", "470"), (Text(result, "possessionItemsText"), Text(shop, "commonHeader/StarCoinWithChacterCapacity/starText")));
        }

        [Fact]
        public void MaintenanceShowsItsMessageAndTheRetryWaits()
        {
            TitleJobTests.StartServer();
            var config = Type.GetType("GameServer.Api, GameServer").GetField("Config").GetValue(null);
            var setting = config.GetType().GetProperty("Item");
            setting.SetValue(config, "Back at noon.", new object[] { "maintenance" });
            try
            {
                Launch(data, false);
                var maintenance = Until("Maintenance", "MaintenanceScene");
                Assert.Contains("Back at noon.", File.ReadAllText(Path.Combine(data, "maintenance.html")));
                Assert.False(Find(maintenance, "RetryButton").GetComponent<Button>().interactable);
                Run(15f);
                Assert.True(Find(maintenance, "RetryButton").GetComponent<Button>().interactable);
            }
            finally
            {
                setting.SetValue(config, null, new object[] { "maintenance" });
            }
        }

        /// <summary>Signed up at the title, the tutorial's end marked as its last step marks it, then a new start.</summary>
        void StartAfterTutorial()
        {
            TitleJobTests.Start(TitleJobTests.StartServer(), data, log);
            Minerel.Tutorial.TutorialData.SetTutorialFinished(true);
            PlayerPrefs.Save();
            Launch(data);
        }

        /// <summary>A new start of the program on a data folder, through the title's logo and notice, and start when asked.</summary>
        void Launch(string folder, bool start = true)
        {
            EngineLoop.Reset();
            Minerel.Manager.Player.Clear();
            OAuth2MacRails.OAuth2MacToken.Instance.ExpireAt = 0;
            typeof(Minerel.Manager.AudioManager).GetField("isReady", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            EnvironmentSetting.SetLocalServer(TitleJobTests.StartServer());
            EngineLoop.DataFolder = folder;
            Directory.CreateDirectory(folder);
            Minerel.Player.Program.Start(typeof(SceneManifest).Assembly);
            Run(3.5f);
            var title = Root("Title", "TitleScene");
            if (title == null)
            {
                return;
            }
            TitleJobTests.TapIfShown(title, "logoView/screenButton");
            Run(5.5f);
            TitleJobTests.TapIfShown(title, "attentionView/screenButton");
            Run(2.5f);
            if (start)
            {
                Click(Find(title, "startButton"));
                Run(1f);
                Click(Find(title, "startButton"));
            }
        }

        /// <summary>The home page once the day's bonus and the dialogs over it (apologies, notices, guides) are tapped away.</summary>
        GameObject Home()
        {
            Until(() => Root("MyPage", "MyPageScene")?.transform.Find("commonHeader/StarCoin/starText")?.GetComponent<Text>().text.Length > 0
                || Root("LoginBonus", "LoginBonusScene") != null);
            for (int quiet = 0; quiet < 3; )
            {
                Run(1f);
                quiet++;
                foreach (var (scene, root, button) in new[] { ("LoginBonus", "LoginBonusScene", "nomalView/touchArea"),
                    ("MyPage", "OkCancelDialog(Clone)", "okButton"), ("Announcement", "AnnouncementScene", "closeButton"),
                    ("MyPage", "TutorialCommentaryDialog(Clone)", "nextbutton") })
                {
                    var shown = Root(scene, root)?.transform.Find(button);
                    if (shown != null && shown.gameObject.activeInHierarchy)
                    {
                        Click(shown.gameObject);
                        quiet = 0;
                    }
                }
            }
            return Until("MyPage", "MyPageScene");
        }

        /// <summary>Taps a button of the home page's menu and answers the root it opens.</summary>
        GameObject Menu(string button, string scene, string root)
        {
            var header = Root("Help", "HelpScene") ?? Home();
            Click(Find(header, "commonHeader/GlobalMenuButton"));
            Click(Find(Until(header.scene.name, "GlobalMenuDialog(Clone)"), button));
            var opened = Until(scene, root);
            Run(1f);
            return opened;
        }

        static void Click(GameObject target)
        {
            Assert.True(Tap.Click(target) || target.GetComponents<OmniButton>().Length > 0, target.name);
            Run(0.2f);
        }

        GameObject Until(string scene, string root)
        {
            Until(() => Root(scene, root) != null);
            return Root(scene, root);
        }

        /// <summary>Steps frames until the condition holds; the server answers in real time, so frames wait a little.</summary>
        void Until(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed > TimeSpan.FromSeconds(30))
                {
                    lock (log) Assert.Fail("waited in vain; the log:\n" + string.Join("\n", log.TakeLast(40)));
                }
                EngineLoop.Step();
                Thread.Sleep(2);
            }
        }
    }
}

/*
 * Drives the home page's global menu by taps to reach the profile, help, options, device transfer,
 * shop and maintenance screens, and checks what each shows and what a restart keeps. FromHome
 * prepares a player past the tutorial and login bonus and hands off to Menu, which taps the
 * header's menu button and an entry, then waits in Shown for the target root. After StartAgain,
 * tests reopen screens through Menu on Home() instead of FromHome. The transfer test rebuilds the
 * engine as a second device, and the maintenance test sets server configuration by reflection and
 * clears it in a finally block.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Minerel.Tests
{
    /// <summary>
    /// Jobs 7 to 10 and 18 from the player's start: the profile, help and options, device transfer, the shop and
    /// maintenance.
    /// </summary>
    public partial class HomeJobTests
    {
        /// <summary>A player's start after the tutorial, its day's bonus taken, to a screen of the home page's menu.</summary>
        GameObject FromHome(string button, string scene, string root)
        {
            StartAfterTutorial();
            PassLoginBonus();
            return Menu(Home(), button, scene, root);
        }

        /// <summary>Taps the header's menu button of a screen and a button of the menu; answers the root it opens.</summary>
        GameObject Menu(GameObject screen, string button, string scene, string root)
        {
            Click(Find(screen, "commonHeader/GlobalMenuButton"));
            // The menu dialog is looked up in the scene of the screen passed in, so the same
            // helper serves the home page, help or any screen with commonHeader/GlobalMenuButton.
            Step(screen.scene.name, "GlobalMenuDialog(Clone)", button);
            // The root is captured before the one-second run, so a second of engine time passes
            // after it exists but before it is returned.
            var opened = Shown(scene, root);
            Run(1f);
            return opened;
        }

        /// <summary>
        /// Polls until the root exists, then looks it up again for the return value; tests use it
        /// before reading a dialog that Root alone could still answer as null.
        /// </summary>
        GameObject Shown(string scene, string root)
        {
            Until(() => Root(scene, root) != null);
            return Root(scene, root);
        }

        /// <summary>
        /// The first name has twelve characters, two over the limit the dialog states, so it is
        /// refused before a valid name, school and suffix are saved and checked again after a
        /// restart.
        /// </summary>
        [Fact]
        public void ProfileChangesNameAndSuffixAndShowsThemAfterARestart()
        {
            var profile = FromHome("profileButton", "UserStatusTop", "UserStatusTopScene");
            Click(Find(profile, "view/changeStatusButton"));
            Assert.True(Tap.Type(Find(profile, "view/changeView/userName"), "Morimorimori"));
            Click(Find(profile, "view/changeView/okButton"));
            Assert.Equal("The name can have at most 10 characters.", Text(Shown("UserStatusTop", "OkCancelDialog(Clone)"), "descriptionText"));
            Click(Find(Root("UserStatusTop", "OkCancelDialog(Clone)"), "okButton"));

            Assert.True(Tap.Type(Find(profile, "view/changeView/userName"), "Mori"));
            Assert.True(Tap.Type(Find(profile, "view/changeView/schoolName"), "Minato"));
            // The suffix label is read before the tap so the restarted profile is compared with
            // whatever that list item carries.
            string suffix = Text(profile, "view/changeView/schoolSuffixes/listView/item#1");
            Click(Find(profile, "view/changeView/schoolSuffixes/listView/item#1"));
            Run(0.5f);
            Click(Find(profile, "view/changeView/okButton"));
            Assert.Equal("The profile was changed.", Text(Shown("UserStatusTop", "OkCancelDialog(Clone)"), "descriptionText"));

            StartAgain();
            profile = Menu(Home(), "profileButton", "UserStatusTop", "UserStatusTopScene");
            // One tuple compares all three fields, so a failure reports them together.
            Assert.Equal(("Mori", "Minato", suffix), (Text(profile, "view/showView/userStatus/userName"),
                Text(profile, "view/showView/userStatus/userSchoolName"), Text(profile, "view/showView/userStatus/userSchoolSuffixText")));
        }

        [Fact]
        public void HelpOpensACategoryAndAPageAndGoesBackAndOptionsAreKept()
        {
            var help = FromHome("helpButton", "Help", "HelpScene");
            Click(Find(help, "helpView/helpScrollView/buttonPlay"));
            Assert.Equal("Getting started", Text(help, "helpView/scrollContentSize/buttonBase(Clone)"));
            Click(Find(help, "helpView/scrollContentSize/buttonBase(Clone)"));
            Run(0.5f);
            Click(Find(help, "helpView/scrollContentSize/buttonBase(Clone)#1"));
            Run(0.5f);
            Assert.Equal("Act", Text(help, "helpView/scrollContentSizeHowToPlay/howToHelpTitle(Clone)"));
            EngineLoop.PressKey(KeyCode.Escape);
            Run(0.5f);
            // Escape must hide the how-to-play view, and the list behind it must be back to two
            // buttons, the second titled with the page just left.
            Assert.False(Find(help, "helpView/scrollContentSizeHowToPlay").activeInHierarchy);
            Assert.Equal(("Home page", "Act", 2), (Text(help, "helpView/scrollContentSize/buttonBase(Clone)"),
                Text(help, "helpView/scrollContentSize/buttonBase(Clone)#1"), Find(help, "helpView/scrollContentSize").transform.childCount));

            var options = Menu(help, "optionButton", "Help", "MenuConfigDialog(Clone)");
            Assert.True(Tap.Slide(Find(options, "BgmSlider").GetComponent<Slider>(), 0.2f));
            Click(Find(options, "messageFastButton"));
            Click(Find(options, "closeButton"));
            StartAgain();
            // Reopened from MyPage, the home page's scene, the dialog must show the slider and
            // fast-message settings chosen on the help screen.
            options = Menu(Home(), "optionButton", "MyPage", "MenuConfigDialog(Clone)");
            Assert.Equal(0.2f, Find(options, "BgmSlider").GetComponent<Slider>().value);
            Assert.True(Find(options, "messageFastButtonIcon").activeSelf);
        }

        [Fact]
        public void TransferCodeIsIssuedAndAFreshDeviceTakesTheAccountOver()
        {
            var issue = FromHome("modelChangeButton", "ModelChangeIssue", "ModelChangeIssueScene");
            Assert.True(Tap.Type(Find(issue, "inputView/addressField"), "coach@example.com"));
            Assert.True(Tap.Type(Find(issue, "inputView/passwordField"), "pass1234"));
            Assert.True(Tap.Type(Find(issue, "inputView/passConfirmField"), "pass1234"));
            var console = Console.Out;
            var mail = new StringWriter();
            // Console output goes to a StringWriter only while the submit and its dialog run; the
            // finally block restores the earlier writer even if a tap throws, so later output is
            // not swallowed.
            Console.SetOut(mail);
            try
            {
                Click(Find(issue, "inputView/submitButton"));
                Step("ModelChangeIssue", "ModelChangeCommonDialog(Clone)", "nextButton");
            }
            finally
            {
                Console.SetOut(console);
            }
            // The code is the last space-separated word of the captured text: for "x y 42\n", Trim
            // gives "x y 42", Split gives three words and [^1] picks "42".
            Assert.True(Tap.Type(Find(issue, "codeAuthView/codeField"), mail.ToString().Trim().Split(' ')[^1]));
            Click(Find(issue, "codeAuthView/submitButton"));
            Assert.Equal("The mail address is confirmed.", Text(Shown("ModelChangeIssue", "OkCancelDialog(Clone)"), "descriptionText"));

            // A fresh device, a wrong password refused, then the right one.
            EngineLoop.Reset();
            Minerel.Manager.Player.Clear();
            NewAudio();
            // The data folder points at a new directory before Start, so the second device does
            // not start from the first device's files; CreateDirectory also answers a directory
            // left from an earlier run.
            EngineLoop.DataFolder = Directory.CreateDirectory(Path.Combine(data, "fresh")).FullName;
            Minerel.Player.Program.Start(typeof(Minerel.GUI.SceneManifest).Assembly);
            Run(12f);
            Click(Find(Root("Title", "TitleScene"), "changeDeviceButton"));
            var input = Find(Shown("ModelChangeInput", "ModelChangeInputScene"), "view/inputView");
            Run(1f);
            Assert.True(Tap.Type(Find(input, "addressField"), "coach@example.com"));
            Assert.True(Tap.Type(Find(input, "passwordField"), "pass9999"));
            Click(Find(input, "submitButton"));
            Step("ModelChangeInput", "OkCancelDialog(Clone)", "okButton");
            Assert.True(Tap.Type(Find(input, "passwordField"), "pass1234"));
            Run(0.5f);
            Click(Find(input, "submitButton"));
            Step("ModelChangeInput", "ModelChangeConfirmDialog(Clone)", "doButton");
            Assert.Equal("The account was taken over.", Text(Shown("ModelChangeInput", "OkCancelDialog(Clone)"), "descriptionText"));

            // The old device's identifier no longer logs in.
            StartAgain();
            Shown("Title", "IdentifierBrokenDialog(Clone)");
        }

        [Fact]
        public void ShopStarPurchaseStaysUnpaidAndAnItemBoughtWithStarsIsAdded()
        {
            var shop = FromHome("shopButton", "Shop", "ShopScene");
            Click(Find(shop, "menuModeView/purchaseStar"));
            var birthday = Shown("Shop", "BirthdayInputDialog(Clone)");
            Click(Find(birthday, "yearSelector/listView/item#74"));
            Click(Find(birthday, "monthSelector/listView/item#3"));
            Click(Find(birthday, "confirmButton"));
            Step("Shop", "OkCancelDialog(Clone)", "okButton");
            Step("Shop", "OkCancelDialog(Clone)", "cancelButton");
            Step("Shop", "PurchaseStarDialog(Clone)", "gridViewController/Content/starItemNormalPrefab(Clone)/purchaseButton");
            Assert.Equal("Purchase failed", Text(Shown("Shop", "OkCancelDialog(Clone)"), "titleText"));
            Click(Find(Root("Shop", "OkCancelDialog(Clone)"), "okButton"));
            // The balance stays at 500 after the failed purchase; below, 470 after one item means
            // a 30-star price.
            Assert.Equal("500", Text(shop, "commonHeader/StarCoinWithChacterCapacity/starText"));

            Click(Find(shop, "menuModeView/purchaseItem"));
            Step("Shop", "ShopScene", "purchaseItemView/gridViewController/Content/purchaseItemIconPrefab(Clone)/purchaseByStarButton");
            Step("Shop", "PurchaseItemConfirmDialog(Clone)", "confirmButton");
            var result = Shown("Shop", "PurchaseItemResultDialog(Clone)");
            Assert.Equal(("3", "470"), (Text(result, "possessionItemsText"), Text(shop, "commonHeader/StarCoinWithChacterCapacity/starText")));
        }

        [Fact]
        public void MaintenanceShowsItsMessageAndTheRetryWaits()
        {
            StartAfterTutorial();
            PassLoginBonus();
            var home = Home();
            // Config is a static field of GameServer.Api read by reflection; its Item property is
            // the C# indexer, so SetValue does config["maintenance"] = the message. If
            // Type.GetType cannot resolve the type it answers null, and the test fails here with a
            // NullReferenceException.
            var config = Type.GetType("GameServer.Api, GameServer").GetField("Config").GetValue(null);
            var setting = config.GetType().GetProperty("Item");
            setting.SetValue(config, "Back at noon.", new object[] { "maintenance" });
            try
            {
                Click(Find(home, "presentButton"));
                var maintenance = Shown("Maintenance", "MaintenanceScene");
                Assert.Contains("Back at noon.", File.ReadAllText(Path.Combine(data, "maintenance.html")));
                Assert.False(Find(maintenance, "RetryButton").GetComponent<Button>().interactable);
                // Retry must be disabled at first and enabled after 15.5 seconds of engine time.
                Run(15.5f);
                Assert.True(Find(maintenance, "RetryButton").GetComponent<Button>().interactable);
            }
            finally
            {
                // The key goes back to null whatever the outcome.
                setting.SetValue(config, null, new object[] { "maintenance" });
            }
        }
    }
}

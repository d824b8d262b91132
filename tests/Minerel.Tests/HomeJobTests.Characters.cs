/*
 * Drives the character menu through its UI as a player would: the list with sorting, filtering and
 * the detail view, selling two characters, flowering a skill with soul stones, awakening, and
 * level-up with limit breaks. Each test starts the game and reaches a list through
 * OpenCharacterList or OpenCharacterMenuList. It then taps named objects, waits with Until for
 * scenes and dialogs looked up by Root, and asserts both the shown texts and the model's state.
 * Items, the list of visible list entries, is what every test inspects. Two tests clear the player
 * state and start again to check that their changes are read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using P = Minerel.Manager.Player;

namespace Minerel.Tests
{
    /// <summary>Jobs 11, 13, 14 and 15 from the player's start: the character menu's list, detail, awakening, skills and sale.</summary>
    public partial class HomeJobTests
    {
        [Fact]
        public void CharacterListShowsEveryCharacterFiltersAndOpensItsLockableDetail()
        {
            // No tips and no gifts here; the header shows the character count against a fixed 50,
            // so 12 characters read "12/50".
            var list = OpenCharacterList("characterListButton");
            Assert.Equal(P.Character.Characters.Count + "/50", Text(list, "characterNumText"));
            // The count is compared only once every character has an active entry, because the
            // grid fills over several frames.
            Until(() => Items(list).Count == P.Character.Characters.Count);
            Assert.All(Items(list), i => Assert.Equal(i.Model.level.ToString(), Text(i.gameObject, "levelText")));

            // The header's sort button turns the order round.
            var order = Items(list).Select(i => i.Model.id).ToList();
            Click(Find(list, "commonHeader/SortButton"));
            // Only the first id is compared: when the list has two or more distinct items, turning
            // it round changes its head.
            Until(() => Items(list).Count == order.Count && Items(list).First().Model.id != order.First());

            // The pitchers' filter leaves the pitchers and the materials, which no position filter hides.
            Click(Find(list, "button#1"));
            // A strictly smaller count is the sign that the filter has been applied; the next
            // assertion then checks what is left.
            Until(() => Items(list).Count < P.Character.Characters.Count);
            Assert.All(Items(list), i => Assert.True(i.Model.CharacterMaster.IsPitcher() || i.Model.CharacterMaster.IsMaterial()));
            // Every position again, then the filter dialog: rarity N off and sorted by durability, in the order the header's
            // button turned round.
            Click(Find(list, "button"));
            Click(Find(list, "commonHeader/FilteringButton/Button"));
            Until(() => Root("CharacterList", "CharacterSortDialog(Clone)") != null);
            var dialog = Root("CharacterList", "CharacterSortDialog(Clone)");
            Click(Find(dialog, "rarityFilterButtons"));
            Click(Find(dialog, "commonSortButtons#9"));
            Click(Find(dialog, "applyButton"));
            // The expected order is built from the model alone: the durability of every character
            // that isn't rarity N, ascending. SequenceEqual then demands exactly those values in
            // that order, which checks the rarity filter, the sort key and the direction together.
            Func<Character, int> durability = c => c.GetTalentAppliedPotential().Durability.Value;
            var durabilities = P.Character.Characters.Where(c => c.Rarity != RarityEnum.N).Select(durability).OrderBy(d => d).ToList();
            Until(() => Items(list).Select(i => durability(i.Model)).SequenceEqual(durabilities));
            // The filtering button's label names the chosen sort key.
            Assert.Equal("Durability", Text(list, "commonHeader/FilteringButton/Text"));

            // A character other than the current home character is picked, so setting it as the
            // home character later changes playerMypageCharacterId in a way the test can see.
            var item = Items(list).First(i => i.Model.characterId != P.Mypage.Get.mypage.playerMypageCharacterId);
            Click(item.gameObject);
            Until(() => Root("CharacterDetail", "CharacterDetailScene") != null);
            var detail = Root("CharacterDetail", "CharacterDetailScene");
            Assert.Equal(item.Model.ProfileMaster.FullName, Text(detail, "profileDetail/charaName"));
            Assert.Equal(item.Model.FielderStatus.meet.ToString(), Text(detail, "fielderDetail/meet"));
            // Back on its skills tab from the status tab, the inborn skills' list names them.
            Click(Find(detail, "statusButton"));
            Click(Find(detail, "skillButton"));
            Click(Find(detail, "skillView/inbornSkills/descriptionButton"));
            Until(() => Root("CharacterDetail", "SkillListDialog(Clone)") != null);
            var skills = Root("CharacterDetail", "SkillListDialog(Clone)");
            Assert.Equal("Inborn skills", Text(skills, "titleText"));
            Assert.Equal(item.Model.InbornSkills.First().SkillMaster.title, Text(skills, "skillList/listItemOrigin(Clone)/skillTitlePresenter/prefab(Clone)/titleText"));
            Click(Find(skills, "closeButton"));
            Click(Find(detail, "lockCharacterButton"));
            // Both conditions are needed: the log shows that the favorite task ran, and the model
            // shows that the flag was stored.
            Until(() => log.Contains("CharactersFavoriteTask") && P.Character.GetCharacterById(item.Model.id).favorite);
            Click(Find(detail, "myPageFavoriteButton"));
            Until(() => Root("CharacterDetail", "MyPageFavoriteSettingConfirmDialog(Clone)") != null);
            Click(Find(Root("CharacterDetail", "MyPageFavoriteSettingConfirmDialog(Clone)"), "okButton"));
            // The home character is stored by characterId, not by the instance id.
            Until(() => P.Mypage.Get.mypage.playerMypageCharacterId == item.Model.characterId);

            // The lock and the home character are kept: the next start reads them back and the detail shows the lock.
            P.Clear();
            // After the player state is cleared, the next start has to rebuild it, so anything
            // asserted below was read back rather than left in memory.
            StartAgain();
            Home();
            // The game is already at home here, so only the menu path is walked, not the start
            // chain.
            list = OpenCharacterMenuList("characterListButton");
            Assert.Equal(item.Model.characterId, P.Mypage.Get.mypage.playerMypageCharacterId);
            Until(() => Items(list).Any(i => i.Model.id == item.Model.id));
            Click(Items(list).First(i => i.Model.id == item.Model.id).gameObject);
            Until(() => Root("CharacterDetail", "CharacterDetailScene") != null);
            // item.Model still holds the model from before the restart; only its id is used to
            // find the fresh entry, whose lock icon must be shown.
            Assert.True(Find(Root("CharacterDetail", "CharacterDetailScene"), "lockCharacterButton/objectA").activeSelf);
        }

        [Fact]
        public void SaleOfTwoCharactersPaysTheirPriceAndALockedOneIsNotChosen()
        {
            // Sell mode, with two tips to dismiss and the gift box received first.
            var list = OpenCharacterList("sellButton", 2, true);
            // Once the order is turned round, the refilled items take one tap each.
            Until(() => Items(list).Count == P.Character.Characters.Count);
            var first = Items(list).First().Model.id;
            Click(Find(list, "commonHeader/SortButton"));
            Until(() => Items(list).Count == P.Character.Characters.Count && Items(list).First().Model.id != first);
            var items = Items(list);
            // The budget is taken before the sale, so the expected total can be worked out
            // afterwards.
            ulong budget = P.User.Get.user.clubBudget;
            // The two characters to sell are the first two unlocked entries in the turned-round
            // order.
            var sold = items.Where(i => !i.GetCharacterListStatus.IsLocked).Take(2).ToList();
            // The locked entry is tapped first; it must not be selected, which the "2/10" count
            // below confirms after two more taps.
            Click(items.First(i => i.GetCharacterListStatus.IsLocked).gameObject);
            sold.ForEach(i => Click(i.gameObject));
            Assert.Equal("2/10", Text(list, "sellModeFooter/selectedCountText"));

            Click(Find(list, "sellModeFooter/confirmButton"));
            Until(() => Root("CharacterList", "CharacterSellConfirmDialog(Clone)") != null);
            Click(Find(Root("CharacterList", "CharacterSellConfirmDialog(Clone)"), "submitButton"));
            Until(() => Root("CharacterList", "CharacterSellResultDialog(Clone)") != null);
            // Expected budget = budget before + each sold character's price from
            // CharacterSellPrices. For example, 1000 before with prices of 300 and 200 gives 1500.
            // The prices are summed as long and then cast to ulong to match clubBudget.
            Assert.Equal(budget + (ulong)sold.Sum(i => (long)Minerel.Scene.CharacterSellPrices.GetClubBudget(i.Model)), P.User.Get.user.clubBudget);
            // Sold characters must be gone from the model.
            Assert.All(sold, i => Assert.Null(P.Character.GetCharacterById(i.Model.id)));
        }

        [Fact]
        public void SkillFloweredWithSoulStonesShowsItsNewLevel()
        {
            // Talent mode, with seven tips to dismiss.
            var list = OpenCharacterList("talentButton", 7);
            // Only a character with an inborn skill has something to flower.
            Click(Items(list).First(i => i.Model.InbornSkills.Any()).gameObject);
            Until(() => Root("CharacterSkill", "CharacterSkillScene") != null);
            var skills = Root("CharacterSkill", "CharacterSkillScene");
            // The shown soul count starts at 20; after one flowering it must read 15, so five
            // stones are used.
            Assert.Equal("×20", Text(skills, "possessionSouls/smallPoint"));
            Click(Find(skills, "floweringModeContents/gridView/Content/floweringItemUpgradablePrefab(Clone)/buttonExecute"));
            Until(() => Root("CharacterSkill", "SkillFloweringConfirmDialog(Clone)") != null);
            // Paying with stones brings up a confirmation, which is accepted next.
            Click(Find(Root("CharacterSkill", "SkillFloweringConfirmDialog(Clone)"), "useStonesButton"));
            Until(() => Root("CharacterSkill", "OkCancelDialog(Clone)") != null);
            Click(Find(Root("CharacterSkill", "OkCancelDialog(Clone)"), "okButton"));
            Until(() => Root("CharacterSkill", "SkillFloweringResultDialog(Clone)") != null);
            Assert.Equal("×15", Text(skills, "possessionSouls/smallPoint"));
            // The flowered skill's level text moves to 2.
            Assert.Equal("2", Text(skills, "iconLocators/SkillItem/skillTitlePresenter/prefab(Clone)/levelText"));
        }

        [Fact]
        public void AwakeningRefusesBelowMaxLevelAndAwakesTheShopsAceWithACopy()
        {
            // The start chain is walked by hand, since a shop purchase has to come before the
            // character list.
            StartAfterTutorial();
            PassLoginBonus();
            ReceiveGifts();
            // The shop's ace at its max level, for pocket money.
            Click(Find(Home(), "shopButton"));
            Until(() => Root("Shop", "ShopScene") != null);
            var shop = Root("Shop", "ShopScene");
            Click(Find(shop, "menuModeView/purchaseMoney"));
            // The wait lasts until the exchange grid holds more than two entries, so the entry
            // addressed with "#2" below exists.
            Until(() => shop.transform.Find("exchangeItemView/gridViewController/Content")?.childCount > 2);
            Click(Find(shop, "exchangeItemView/gridViewController/Content/purchaseItemIconPrefab(Clone)#2/purchaseByBudgetButton"));
            Until(() => Root("Shop", "ExchangeItemConfirmDialog(Clone)") != null);
            Click(Find(Root("Shop", "ExchangeItemConfirmDialog(Clone)"), "confirmButton"));
            Until(() => Root("Shop", "ExchangeItemResultDialog(Clone)") != null);
            Click(Find(Root("Shop", "ExchangeItemResultDialog(Clone)"), "closeButton"));
            // Back from the exchange view to the shop's menu, then home.
            Click(Find(shop, "commonHeader/CommonBackButton/button"));
            Run(1f);
            Click(Find(shop, "commonHeader/CommonBackButton/button"));

            // Already at home, so only the menu path is walked.
            var list = OpenCharacterMenuList("awakeningButton");
            // The captain is below its max level: the awakening button does nothing. The list fills an item a frame.
            Until(() => Items(list).Any(i => i.Model.id == P.Team.Get.order.captainId));
            Click(Items(list).First(i => i.Model.id == P.Team.Get.order.captainId).gameObject);
            Until(() => Root("CharacterAwakening", "CharacterAwakeningScene") != null);
            var awakening = Root("CharacterAwakening", "CharacterAwakeningScene");
            Run(1f);
            // Tap.Click is called directly and its result is ignored; the check is only that no
            // confirm dialog appears within a second.
            Tap.Click(Find(awakening, "awakeningButton"));
            Run(1f);
            Assert.Null(Root("CharacterAwakening", "AwakeningConfirmDialog(Clone)"));

            // A character with no further awakening shows its stats without an increase.
            Click(Find(awakening, "characterButton"));
            // The wait holds until the list shows a character with no further awakening.
            Until(() => Root("CharacterList", "CharacterListScene") != null && Items(Root("CharacterList", "CharacterListScene")).Any(i => i.Model.GetAwakening() == null));
            Click(Items(Root("CharacterList", "CharacterListScene")).First(i => i.Model.GetAwakening() == null).gameObject);
            // While the scene is missing, the null-conditional gives null, and null == false is
            // false, so the wait goes on until the scene exists and its after-status is hidden.
            Until(() => Root("CharacterAwakening", "CharacterAwakeningScene")?.transform.Find("skillSlotNum/afterStatus").gameObject.activeSelf == false);
            awakening = Root("CharacterAwakening", "CharacterAwakeningScene");
            // Without an awakening, the meet row shows no increase arrow.
            Assert.False(Find(awakening, "fielderStatus/meet/arrow").activeSelf);
            Click(Find(awakening, "characterButton"));
            Until(() => Root("CharacterList", "CharacterListScene") != null && Items(Root("CharacterList", "CharacterListScene")).Any(i => i.Model.IsMaxLevel()));
            // The first max-level entry is the character to awaken; its characterId and id are
            // kept to pick the copy below.
            var ace = Items(Root("CharacterList", "CharacterListScene")).First(i => i.Model.IsMaxLevel()).Model;
            Click(Items(Root("CharacterList", "CharacterListScene")).First(i => i.Model.IsMaxLevel()).gameObject);
            // The wait lasts until the requirement slot exists, so it can be tapped to choose
            // material.
            Until(() => Root("CharacterAwakening", "CharacterAwakeningScene")?.transform.Find("characterRequirementList/characterListItem/prefab(Clone)") != null);
            awakening = Root("CharacterAwakening", "CharacterAwakeningScene");
            Click(Find(awakening, "characterRequirementList/characterListItem/prefab(Clone)"));
            // A copy has the same characterId as the ace, is a different instance and is unlocked;
            // the ace itself is excluded by its id.
            Func<CharacterListItemRectangular, bool> copy = i => i.Model.characterId == ace.characterId && i.Model.id != ace.id && !i.GetCharacterListStatus.IsLocked;
            Until(() => Root("CharacterList", "CharacterListScene") != null && Items(Root("CharacterList", "CharacterListScene")).Any(copy));
            list = Root("CharacterList", "CharacterListScene");
            // A character that doesn't meet the requirement isn't picked.
            Click(Items(list).First(i => i.Model.characterId != ace.characterId).gameObject);
            Assert.DoesNotContain(log, l => l.Contains("NullReferenceException"));
            Click(Items(list).First(copy).gameObject);
            // The footer's submit button returns to the awakening scene with the chosen copy.
            Click(Find(list, "awakeningMaterialSelectModeFooter/submitButton"));
            Until(() => Root("CharacterAwakening", "CharacterAwakeningScene")?.transform.Find("characterRequirementList/level") != null);
            awakening = Root("CharacterAwakening", "CharacterAwakeningScene");
            Run(1f);
            Click(Find(awakening, "awakeningButton"));
            Until(() => Root("CharacterAwakening", "AwakeningConfirmDialog(Clone)") != null);
            Click(Find(Root("CharacterAwakening", "AwakeningConfirmDialog(Clone)"), "submitButton"));
            // Both the awakening task in the log and the full-screen button are needed before the
            // result animation can be skipped.
            Until(() => log.Contains("CharactersAwakeTask") && Find(awakening, "fullScreenButton").activeInHierarchy);
            // A tap skips the animation once it plays with the awakened character.
            Until(() => { Tap.Click(Find(awakening, "fullScreenButton")); Run(0.5f); return Root("AwakeningResult", "AwakeningResultScene") != null; });
            // The same instance id now carries characterId 101.
            Assert.Equal(101, P.Character.GetCharacterById(ace.id).characterId);
            // The result's level text begins with 40 followed by the cap.
            Assert.StartsWith("40/", Text(Root("AwakeningResult", "AwakeningResultScene"), "levelText"));
        }

        [Fact]
        public void LevelupWithTwoCopiesBreaksTheLimitAndShowsTheNewLevelKeptOnTheNextRead()
        {
            // The gift box's two copies of the order's captain are its materials.
            var list = OpenCharacterList("levelupButton", 6, true);
            // The level-up target is the order's captain; the gift box has given it two copies.
            Until(() => Items(list).Any(i => i.Model.id == P.Team.Get.order.captainId));
            var target = Items(list).First(i => i.Model.id == P.Team.Get.order.captainId).Model;
            Click(Items(list).First(i => i.Model.id == target.id).gameObject);
            Until(() => Root("Levelup", "LevelupScene") != null);
            var scene = Root("Levelup", "LevelupScene");
            // Without materials the level-up button does nothing.
            Tap.Click(Find(scene, "levelupView/levelupButton"));
            Run(1f);
            Assert.Null(Root("Levelup", "CharacterLevelupConfirmDialog(Clone)"));
            Click(Find(scene, "levelupView/characterSelectButon"));
            Func<CharacterListItemRectangular, bool> copy = i => i.Model.characterId == target.characterId && !i.GetCharacterListStatus.IsLocked;
            // The wait lasts until exactly two unlocked copies of the target are listed, the ones
            // that will be tapped below.
            Until(() => Root("CharacterList", "CharacterListScene") != null && Items(Root("CharacterList", "CharacterListScene")).Count(copy) == 2);
            list = Root("CharacterList", "CharacterListScene");
            Items(list).Where(copy).ToList().ForEach(i => Click(i.gameObject));
            Click(Find(list, "levelupCharacterSelectModeFooter/confirmButton"));
            // The level-up scene comes back with "2/10" once both copies are chosen as materials.
            Until(() => Root("Levelup", "LevelupScene")?.transform.Find("levelupView/levelupSelectedNumber").GetComponent<Text>().text == "2/10");
            scene = Root("Levelup", "LevelupScene");
            Click(Find(scene, "levelupView/levelupButton"));
            Until(() => Root("Levelup", "CharacterLevelupConfirmDialog(Clone)") != null);
            Click(Find(Root("Levelup", "CharacterLevelupConfirmDialog(Clone)"), "submitButton"));

            // The copies give two limit break points: one to meet, one to stamina.
            Until(() => Root("Levelup", "ExcessConfirmDialog(Clone)") != null);
            var excess = Root("Levelup", "ExcessConfirmDialog(Clone)");
            // One limit break point goes to meet and one to stamina, then the dialog is confirmed.
            Click(Find(excess, "meetButton/okButton"));
            Click(Find(excess, "staminaButton/okButton"));
            Click(Find(excess, "okButton"));
            Until(() => log.Contains("CharactersLevelupTask") && Find(scene, "fullScreenButton").activeInHierarchy);
            Click(Find(scene, "fullScreenButton"));
            Click(Find(scene, "levelupResultView/skipAnimation"));
            // The model is fetched again after the level-up and compared with the target captured
            // before it.
            var after = P.Character.GetCharacterById(target.id);
            Assert.True(after.level > target.level);
            Assert.Equal(after.level.ToString(), Text(scene, "levelupResultView/levelText"));
            // The preview counts a normal level-up; the server may roll a greater one, which the result shows.
            Assert.Equal(Localize.I.Format("ExpFormat", after.GetTotalExpLevelAt(after.level + 1) - after.exp), Text(scene, "levelupResultView/expForNextLevel"));
            // Both limit break points are shown as spent, out of 8.
            Assert.Equal("2/8", Text(scene, "levelupResultView/excesses"));
            Assert.Equal((after.FielderStatus.meet.ToString(), after.PitcherStatus.stamina.ToString()), (Text(scene, "levelupResultView/meetText"), Text(scene, "levelupResultView/staminaRow/staminaText")));

            P.Clear();
            StartAgain();
            Home();
            list = OpenCharacterMenuList("characterListButton");
            // After a clean restart, level, exp and meet must equal the values seen right after
            // the level-up.
            Assert.Equal((after.level, after.exp, after.FielderStatus.meet), (P.Character.GetCharacterById(target.id).level, P.Character.GetCharacterById(target.id).exp, P.Character.GetCharacterById(target.id).FielderStatus.meet));
            Until(() => Items(list).Any(i => i.Model.id == target.id));
            // The list entry shows the kept level too.
            Assert.Equal(after.level.ToString(), Text(Items(list).First(i => i.Model.id == target.id).gameObject, "levelText"));
        }

        /// <summary>
        /// Opens the gift box and waits until it has at least one unreceived entry. It then
        /// receives all through the button addressed with "#4", confirms, and goes back home.
        /// </summary>
        void ReceiveGifts()
        {
            Click(Find(Home(), "presentButton"));
            Until(() => Root("Gift", "GiftScene")?.transform.Find("unreceivedView/gridViewController/Content")?.childCount > 0);
            Click(Find(Root("Gift", "GiftScene"), "unreceivedView/omniButton#4"));
            Until(() => Root("Gift", "OkCancelDialog(Clone)") != null);
            Click(Find(Root("Gift", "OkCancelDialog(Clone)"), "okButton"));
            Click(Find(Root("Gift", "GiftScene"), "commonHeader/CommonBackButton/button"));
        }

        /// <summary>
        /// From the start through the day's bonus (and the gift box's receive-all, whose characters are outside the
        /// order) to the character menu's list in one of its modes, past its tips.
        /// </summary>
        GameObject OpenCharacterList(string menuButton, int tips = 0, bool gifts = false)
        {
            StartAfterTutorial();
            PassLoginBonus();
            if (gifts)
            {
                ReceiveGifts();
            }
            return OpenCharacterMenuList(menuButton, tips);
        }

        /// <summary>
        /// From home: opens the character menu, taps the given mode button, and waits until the
        /// list has entries. It then dismisses the given number of tip dialogs and returns the list
        /// scene.
        /// </summary>
        GameObject OpenCharacterMenuList(string menuButton, int tips = 0)
        {
            Click(Find(Home(), "characterMenuButton"));
            Until(() => Root("CharacterMenu", "CharacterMenuScene") != null);
            Click(Find(Root("CharacterMenu", "CharacterMenuScene"), menuButton));
            Until(() => Root("CharacterList", "CharacterListScene") != null && Items(Root("CharacterList", "CharacterListScene")).Count > 0);
            // Each tip dialog is waited for and moved past in turn, with half a second between
            // them for the next one to appear.
            for (int i = 0; i < tips; i++)
            {
                Until(() => Root("CharacterList", "TutorialCommentaryDialog(Clone)") != null);
                Click(Find(Root("CharacterList", "TutorialCommentaryDialog(Clone)"), "nextbutton"));
                Run(0.5f);
            }
            return Root("CharacterList", "CharacterListScene");
        }

        /// <summary>
        /// Only active entries are returned, so counts and order follow what the grid shows.
        /// </summary>
        static List<CharacterListItemRectangular> Items(GameObject list)
        {
            return Find(list, "gridViewController").GetComponentsInChildren<CharacterListItemRectangular>().Where(i => i.gameObject.activeInHierarchy).ToList();
        }
    }
}

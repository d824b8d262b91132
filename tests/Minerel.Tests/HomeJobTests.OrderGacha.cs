/*
 * Tests the gacha and the team order through taps after a fresh start. GachaTop and Order open
 * their screens from the home page and return only once their text is filled with data. Draw taps
 * a price button and confirms but leaves waiting for the result to the caller. The gacha test
 * spends the stars over a multiple and a single draw, then expects a refusal. The order test draws
 * one character, puts it in the starting lineup, saves, checks after StartAgain that the lineup
 * and captain were kept, then expects the recommendation to raise the grade points.
 */
using System.Linq;
using Minerel.GUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Minerel.Tests
{
    /// <summary>Jobs 16 and 17 from the player's start: the gacha's draws, then the team order.</summary>
    public partial class HomeJobTests
    {
        /// <summary>
        /// Path prefix of the first gacha item's normal menu; callers append the button and the
        /// rest of the path.
        /// </summary>
        const string Scout = "gachaListController/Content/gachaListItemPrefab(Clone)/normalMenu/";

        [Fact]
        public void GachaShowsLineupAndPricesDrawsSpendStarsAndAShortageIsRefused()
        {
            StartAfterTutorial();
            PassLoginBonus();
            var top = GachaTop();
            Assert.Equal("50 stars", Text(top, Scout + "singleButton/starGachaButton/amount"));
            Assert.Equal("450 stars", Text(top, Scout + "multipleButton/starGachaButton/amount"));
            Click(Find(top, "characterListButton"));
            Until(() => Root("GachaTop", "GachaLineupDialog(Clone)") != null);
            Assert.StartsWith("Rates\nSSR", Text(Root("GachaTop", "GachaLineupDialog(Clone)"), "rarityProbability"));
            EngineLoop.PressKey(KeyCode.Escape);
            Run(1f);

            // Taken before any draw, so both draws' additions are checked together at the end.
            int owned = Minerel.Manager.Player.Character.Characters.Count;
            Draw(top, "multipleButton");
            Until(() => Root("GachaResult", "GachaResultScene") != null);
            StartAgain();
            Draw(GachaTop(), "singleButton");
            Until(() => Root("GachaResult", "GachaResultScene") != null);
            // Taps skip the intro and show the drawn card: its name and the one marker of its rarity.
            var drawn = Minerel.Manager.Player.Character.Characters.OrderBy(c => c.id).Last();
            var result = Root("GachaResult", "GachaResultScene");
            // Each poll taps the full-screen button if it is shown and then looks for a non-empty
            // characterName, so tapping goes on until the card is revealed.
            Until(() =>
            {
                TitleJobTests.TapIfShown(result, "gachaAnimation/fullScreenButton");
                return result.GetComponentsInChildren<Text>().Any(t => t.name == "characterName" && t.text.Length > 0);
            });
            // The highest id is taken as the character just drawn.
            Assert.Equal(drawn.ProfileMaster.FullName, result.GetComponentsInChildren<Text>().First(t => t.name == "characterName").text);
            Assert.Single(result.GetComponentsInChildren<Transform>(), t => t.name == "rarityObjectList");
            // After 450 and 50 stars the balance must be 0, and the two draws must add eleven
            // characters between them.
            Assert.Equal(0, Minerel.Manager.Player.User.Get.user.Star);
            Assert.Equal(owned + 11, Minerel.Manager.Player.Character.Characters.Count);

            // With no stars left a draw is refused with the gacha scene's own message.
            StartAgain();
            Draw(GachaTop(), "singleButton");
            Until(() => Root("GachaTop", "OkCancelDialog(Clone)") != null);
            Assert.Equal("Not enough stars to scout.", Text(Root("GachaTop", "OkCancelDialog(Clone)"), "descriptionText"));
        }

        [Fact]
        public void OrderShowsItsGradeADrawnCharacterReplacesAMemberAndTheSavedOrderStays()
        {
            StartAfterTutorial();
            PassLoginBonus();
            Draw(GachaTop(), "singleButton");
            Until(() => Root("GachaResult", "GachaResultScene") != null);
            var drawn = Minerel.Manager.Player.Character.Characters.OrderBy(c => c.id).Last();
            StartAgain();
            var order = Order();
            Assert.Equal("league_rank_g1", Find(order, "teamEvaluate/valueImage").GetComponent<Image>().sprite.name);
            Until(() => Text(order, "teamSkillCountText") == "1");
            Click(Find(order, "teamEffectButton"));
            // Waits until the dialog has a Text named title, so the skill name read next is
            // loaded.
            Until(() => Root("OrderComposition", "OrderTeamSkillListDialog(Clone)")?.GetComponentsInChildren<Text>().Any(t => t.name == "title") == true);
            string skill = Root("OrderComposition", "OrderTeamSkillListDialog(Clone)").GetComponentsInChildren<Text>().First(t => t.name == "title").text;
            Assert.Contains(Minerel.Manager.Master.TeamSkill, t => t.title == skill);
            EngineLoop.PressKey(KeyCode.Escape);
            Run(1f);

            // The drawn character takes its copy's place, or the first starter's; the list's pick shows on the order.
            var members = Find(order, "startingMemberList").GetComponentsInChildren<OrderMemberList>();
            // If no member shares the drawn characterId, First takes the first filled slot and
            // throws if every slot is empty.
            var slot = members.FirstOrDefault(m => m.CharacterImageListItem.Model?.characterId == drawn.characterId) ?? members.First(m => m.CharacterImageListItem.Model != null);
            Click(slot.CharacterImageListItem.gameObject);
            // Matched by id, not characterId, so the card picked is that exact character.
            Until(() => Root("OrderReplace", "OrderReplaceScene")?.GetComponentsInChildren<CharacterListItemRectangular>().Any(i => i.Model?.id == drawn.id) == true);
            var replace = Root("OrderReplace", "OrderReplaceScene");
            Click(replace.GetComponentsInChildren<CharacterListItemRectangular>().First(i => i.Model?.id == drawn.id).gameObject);
            Click(Find(replace, "decidebutton"));
            // The slot from before the replace scene is polled until its model holds the drawn id.
            Until(() => slot.CharacterImageListItem.Model?.id == drawn.id);

            Click(Find(order, "captainChangeButton"));
            Until(() => Root("OrderComposition", "CaptainChangeDialog(Clone)") != null);
            Click(Find(Root("OrderComposition", "CaptainChangeDialog(Clone)"), "contentArea/listItemTemplate(Clone)/selectButton"));
            Click(Find(order, "orderSavebutton"));
            // The save is detected through the log; two more seconds pass before the saved order
            // is read.
            Until(() => log.Contains("OrderSaveTask"));
            Run(2f);
            var saved = Minerel.Manager.Player.Team.Get.order;

            StartAgain();
            order = Order();
            Assert.Contains(Find(order, "startingMemberList").GetComponentsInChildren<OrderMemberList>(), m => m.CharacterImageListItem.Model?.id == drawn.id);
            // The captain after the restart must be the batting-order-1 character of the order
            // read before it.
            Assert.Equal(saved.characters.First(m => m.battingOrder == 1).id, Minerel.Manager.Player.Team.Get.order.captainId);

            // The recommendation lines up a stronger team, copies and all.
            Click(Find(order, "orderRecommendButton"));
            Until(() => Root("OrderComposition", "OrderRecommendDialog(Clone)") != null);
            Click(Find(Root("OrderComposition", "OrderRecommendDialog(Clone)"), "balanceButton"));
            Until(() => Text(order, "afterTeamGradePointText") != Text(order, "beforeTeamGradePointText"));
            // int.Parse throws if either grade text is not a plain integer.
            Assert.True(int.Parse(Text(order, "afterTeamGradePointText")) > int.Parse(Text(order, "beforeTeamGradePointText")));
        }

        GameObject Order()
        {
            Click(Find(Home(), "characterMenuButton"));
            Until(() => Root("CharacterMenu", "CharacterMenuScene") != null);
            Click(Find(Root("CharacterMenu", "CharacterMenuScene"), "orderButton"));
            // Returns only once some valueText is filled, so callers read loaded values.
            Until(() => Root("OrderComposition", "OrderCompositionScene")?.GetComponentsInChildren<Text>().Any(t => t.name == "valueText" && t.text.Length > 0) == true);
            return Find(Root("OrderComposition", "OrderCompositionScene"), "orderOrganization");
        }

        GameObject GachaTop()
        {
            Click(Find(Home(), "scoutButton"));
            // Looked up without Transform.Find, which would add blanks under the scene's blanks before the list fills.
            Until(() => Root("GachaTop", "GachaTopScene")?.GetComponentsInChildren<Text>().Any(t => t.name == "amount" && t.text.Length > 0) == true);
            return Root("GachaTop", "GachaTopScene");
        }

        /// <summary>
        /// Does not wait for the result: callers wait for GachaResultScene or, with too few stars,
        /// for GachaTop's OkCancelDialog.
        /// </summary>
        void Draw(GameObject top, string button)
        {
            Click(Find(top, Scout + button + "/starGachaButton/button"));
            Until(() => Root("GachaTop", "GachaConfirmDialog(Clone)") != null);
            Click(Find(Root("GachaTop", "GachaConfirmDialog(Clone)"), "scoutButton"));
        }
    }
}

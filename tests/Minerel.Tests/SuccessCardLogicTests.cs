/*
 * Checks the card game's scoring, shop, special practice, bomb and turn rules on SuccessCardLogic.
 * Each test writes its master tables as JSON under its own temporary Resources root, points
 * EngineLoop at that root and starts a game with a chosen deck, shop and partners. An empty dealer
 * history deals every deck in its given order, so the hands can be predicted. Dispose restores the
 * earlier root, resets the engine and master state and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Minerel.Model;
using Minerel.SuccessCardGame;
using UnityEngine;
using Xunit;
using Card = Minerel.Model.SuccessPlanningCard;

namespace Minerel.Tests
{
    // The card game's rules; the master tables it reads are written as Resources files.
    // Story 1: one section of two months, id 11 (April, 1 turn) and id 12 (May, 2 turns).
    public class SuccessCardLogicTests : IDisposable
    {
        /// <summary>
        /// A new folder name per test instance, so tests never read one another's tables.
        /// </summary>
        readonly string _root = Path.Combine(Path.GetTempPath(), "card-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read at construction, before StartGame replaces it, so Dispose can put it back.
        /// </summary>
        readonly string _oldRoot = EngineLoop.ResourcesRoot;
        readonly SuccessCardLogic _logic = new SuccessCardLogic();

        public void Dispose()
        {
            EngineLoop.ResourcesRoot = _oldRoot;
            EngineLoop.Reset();
            Minerel.Manager.Master.Reset();
            // Recursive, since Table writes one subfolder per table.
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Writes Master/&lt;name&gt;/&lt;name with a lowercase first letter&gt;Table.json, e.g.
        /// "SuccessMonth" becomes Master/SuccessMonth/successMonthTable.json holding
        /// {"ObjectArray":[rows]}.
        /// </summary>
        void Table(string name, params string[] rows)
        {
            var dir = Directory.CreateDirectory(Path.Combine(_root, "Master", name)).FullName;
            File.WriteAllText(Path.Combine(dir, char.ToLower(name[0]) + name.Substring(1) + "Table.json"),
                "{\"ObjectArray\":[" + string.Join(",", rows) + "]}");
        }

        /// <summary>
        /// One effect row; positive is false only for the bomb's effect.
        /// </summary>
        static string Effect(int id, int card, string effect, int value, bool positive = true)
        {
            return $"{{\"id\":{id},\"planningCardId\":{card},\"positive\":{(positive ? "true" : "false")},\"effect\":\"{effect}\",\"value\":{value}}}";
        }

        static Card NewCard(int id, int group, int lifetime = 0, int price = 0)
        {
            return new Card(new Minerel.Model.Master.SuccessPlanningCard { id = id, cardGroup = group, lifetime = lifetime, pricePointPower = price });
        }

        // Cards: 1 action (power 10, PointUp 50), 2 (speed 4, tech 6), 3 (power 10), 4 bomb (speed -10),
        // 5 action (NoTurnElapsed 1), 60 special. Partner 7 needs intimacy 10, then power 10.
        void StartGame(IEnumerable<Card> deck, int specialPower = 10, int specialTurns = 1,
            List<Card> shop = null, List<PartnerCharacterEncounter> partners = null)
        {
            Directory.CreateDirectory(_root);
            // The root is set after the reset and before Master.Reset, so the tables load from
            // this test's folder.
            EngineLoop.Reset();
            EngineLoop.ResourcesRoot = _root;
            Minerel.Manager.Master.Reset();
            Table("SuccessSection", "{\"id\":1,\"storyId\":1,\"sectionNumber\":1}");
            Table("SuccessMonth", "{\"id\":11,\"sectionId\":1,\"month\":4,\"turn\":1}", "{\"id\":12,\"sectionId\":1,\"month\":5,\"turn\":2}");
            // Card 60's power comes from the parameter, so the special practice theory can make it
            // meet or miss the target of 10.
            Table("SuccessPlanningCardEffect",
                Effect(1, 1, "GetPointPower", 10), Effect(2, 1, "PointUp", 50),
                Effect(3, 2, "GetPointSpeed", 4), Effect(4, 2, "GetPointTechnique", 6),
                Effect(5, 3, "GetPointPower", 10), Effect(6, 4, "GetPointSpeed", -10, false),
                Effect(7, 5, "NoTurnElapsed", 1), Effect(8, 60, "GetPointPower", specialPower));
            // A total of 10 points gives intimacy 10, which is the requireIntimacy of partner 7's
            // level 1.
            Table("SuccessIntimacyCurve", "{\"id\":1,\"totalPoint\":0,\"intimacy\":0}", "{\"id\":2,\"totalPoint\":10,\"intimacy\":10}");
            Table("SuccessPartnerCharacterLevel", "{\"id\":1,\"partnerCharacterId\":7,\"level\":1,\"requireIntimacy\":10,\"specialTurnCount\":"
                + specialTurns + ",\"targetPointPower\":10,\"winEpisodeId\":900}");

            var data = new SuccessCardInitialData { storyId = 1, OriginalDeckList = deck.ToList() };
            // A null argument keeps the default list.
            data.ShopLineup = shop ?? data.ShopLineup;
            data.PartnerCharacterEncounters = partners ?? data.PartnerCharacterEncounters;
            // Five copies of card 60 form the special deck, dealt while special practice runs.
            data.SpecialDeckList = Enumerable.Range(0, 5).Select(_ => NewCard(60, 1)).ToList();
            // A resumed game replays its dealer history: empty items deal every deck unshuffled.
            var history = Enumerable.Range(0, 20).Select(_ => new SuccessCardDealer.DealerHistoryItem()).ToArray();
            _logic.StartGame(data, history);
        }

        static List<Card> Cards(params int[] ids)
        {
            // Cards 1 and 5 get group 100, card 4 gets group 200 and lifetime 1, and all the
            // others get group 1.
            return ids.Select(id => NewCard(id, id == 1 || id == 5 ? 100 : id == 4 ? 200 : 1, id == 4 ? 1 : 0)).ToList();
        }

        [Fact]
        public void PlayingAHandScoresItTimesTheFirstCardsMultiplierAndRefillsTheHand()
        {
            // Dealt in order, the hand is the first five: 1, 2, 3, 3, 3.
            var deck = Cards(1, 2, 3, 3, 3, 3, 2);
            StartGame(deck);
            Assert.Equal(deck.Take(5), _logic.GetHand());

            _logic.UseHand(new List<int> { 0, 1 });

            // (10, 4, 6) by 1.5 from card 1's PointUp 50
            Assert.Equal(new SuccessCardScore(15, 6, 9), new SuccessCardScore(_logic.Score));
            Assert.Equal(SuccessCardScore.Zero, _logic.ElapsedState.OriginScore);
            // The two played slots are refilled from deck[5] and deck[6], and the new cards come
            // before the three kept ones.
            Assert.Equal(new[] { deck[5], deck[6], deck[2], deck[3], deck[4] }, _logic.GetHand());
            // April has one turn, so that single play moves the game to May, turn 1.
            Assert.Equal(5, _logic.Month);
            Assert.Equal(1, _logic.Turn);
        }

        [Fact]
        public void ShopSellsAProductOnceAndOnlyForEnoughPoints()
        {
            // Product 50 costs 5 and product 51 costs 0; with no points yet, even the first is
            // refused.
            StartGame(Cards(3, 3, 3, 3, 3, 3, 3), shop: new List<Card> { NewCard(50, 1, price: 5), NewCard(51, 1) });
            Assert.False(_logic.Buy(0));

            // After the 5-point price, 8 becomes the 3 checked below.
            _logic.AddPoint(new SuccessCardScore(8, 0, 0));
            Assert.True(_logic.Buy(0));
            Assert.Equal(3, _logic.Score.TotalPower);
            Assert.Equal(50, _logic.ViewNextCard()[0].id);
            // Refused even though product 51 costs nothing.
            Assert.False(_logic.Buy(1)); // one purchase a turn

            _logic.UseHand(new List<int> { 0 });
            // The bought card was the next to draw, and it refills slot 0 marked as additional.
            Assert.True(_logic.GetHand()[0].AdditionalCard);
            Assert.False(_logic.Buy(0)); // sold out
            // 3 left after buying plus card 3's power of 10.
            Assert.Equal(13, _logic.Score.TotalPower);
        }

        [Theory]
        [InlineData(10, 1, false, 20, 900, 5)] // target reached: clear points and the win episode
        [InlineData(3, 1, false, 13, 0, 5)]    // no turns left: the points gathered, no episode
        [InlineData(3, 2, true, 10, 0, 4)]     // turns left: the practice goes on, the month waits
        public void SpecialPracticeStartsAtFullIntimacyThenClearsOrFails(int specialPower, int specialTurns,
            bool stillPractising, int power, int clearedEpisode, int month)
        {
            // Partner 7 is met in April's first turn and uses card group 1. Playing card 3 (group
            // 1, power 10) brings the total to 10, which gives intimacy 10, so special practice
            // starts and card 60 is dealt.
            var partner = new PartnerCharacterEncounter { id = 7, monthId = 11, startTurn = 1, duration = 5, planningCardGroup = 1 };
            StartGame(Cards(3, 3, 3, 3, 3, 3, 3), specialPower, specialTurns, partners: new List<PartnerCharacterEncounter> { partner });

            _logic.UseHand(new List<int> { 0 });
            Assert.True(_logic.IsSpecialPracticeMode);
            Assert.True(_logic.ElapsedState.SpecialPracticeStarted);
            Assert.Equal(60, _logic.GetHand()[0].id);

            // Card 60 adds specialPower to the 10 already earned. With 10, the target is met,
            // giving 20 and episode 900. With 3 and one turn, it fails at 13. With two turns, the
            // practice is still running, Score stays 10 and April has not ended.
            _logic.UseHand(new List<int> { 0 });
            Assert.Equal(stillPractising, _logic.IsSpecialPracticeMode);
            Assert.Equal(power, _logic.Score.TotalPower);
            Assert.Equal(clearedEpisode, _logic.GetClearedSpecialPractice());
            Assert.Equal(month, _logic.Month);
        }

        [Fact]
        public void BombPenaltyTakesNoTotalBelowZero()
        {
            // Hand: 3, 2, 3, 3, 4. Playing card 2 scores (0, 4, 6). The bomb, with lifetime 1,
            // then goes off: speed 4 - 10 is floored at 0, giving (0, 0, 6).
            StartGame(Cards(3, 2, 3, 3, 4, 3, 3));

            _logic.UseHand(new List<int> { 1 });

            Assert.Equal(4, _logic.ElapsedState.BombExplosion.Single().id);
            Assert.Equal(new SuccessCardScore(0, 4, 6), _logic.ElapsedState.ScoreAfterUseHand);
            Assert.Equal(new SuccessCardScore(0, 0, 6), new SuccessCardScore(_logic.Score));
            Assert.DoesNotContain(_logic.GetHand(), c => c.BombCard);
        }

        [Fact]
        public void NoTurnElapsedHoldsTheTurnAndTheBombsFuse()
        {
            // Card 5's NoTurnElapsed keeps April and the bomb in slot 4 unexploded. The next
            // ordinary play ends the turn, moves to May and sets the bomb off.
            StartGame(Cards(5, 3, 3, 3, 4, 3, 3));

            _logic.UseHand(new List<int> { 0 });
            Assert.True(_logic.ExtraTurn);
            Assert.Equal(4, _logic.Month);
            Assert.True(_logic.GetHand()[4].BombCard);

            _logic.UseHand(new List<int> { 0 });
            Assert.False(_logic.ExtraTurn);
            Assert.Equal(5, _logic.Month);
            Assert.Equal(4, _logic.ElapsedState.BombExplosion.Single().id);
        }

        [Fact]
        public void LastTurnOfTheLastMonthFinishesSectionAndGame()
        {
            // April has 1 turn and May has 2, so the third play ends the only section and the
            // game, and the month stays 5.
            StartGame(Cards(3, 3, 3, 3, 3, 3, 3));

            _logic.UseHand(new List<int> { 0 });
            _logic.UseHand(new List<int> { 0 });
            Assert.False(_logic.IsGameFinish);
            _logic.UseHand(new List<int> { 0 });

            Assert.True(_logic.IsSectionFinish);
            Assert.True(_logic.IsGameFinish);
            Assert.Equal(5, _logic.Month);
        }
    }
}

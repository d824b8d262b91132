/*
 * Sets up a signed-up player on a running game server before each test and provides the helpers
 * the partial class shares. The constructor starts the server through TitleJobTests with a fresh
 * temporary data folder; Dispose resets the engine loop, clears the static Player models and
 * deletes that folder, so tests do not see each other's state. Connect sends its tasks as one list
 * through NetworkManager and steps EngineLoop until the success or error callback fires, then
 * returns the error or null, and every test asserts on that result. This part covers the read
 * tasks, gifts, act recovery, gacha, order saving, level-up, sale and main story reads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Minerel.Manager;
using Minerel.Network;
using UnityEngine;
using Xunit;

namespace Minerel.Tests
{
    /// <summary>
    /// The client's own Network tasks against the game server's stand-in, after the title job has signed the
    /// player up: each answer parses into the task's model, and the changes a request asks for show in the
    /// next read.
    /// </summary>
    public partial class ServerTaskTests : IDisposable
    {
        /// <summary>
        /// A unique folder under the temp path for each test instance, so no two instances share
        /// one.
        /// </summary>
        readonly string data = Path.Combine(Path.GetTempPath(), "minerel-tasks-" + Guid.NewGuid().ToString("N"));

        public ServerTaskTests()
        {
            // The server is started and the player signed up again for every test, since xUnit
            // builds a new instance for each test.
            TitleJobTests.Start(TitleJobTests.StartServer(), data, new List<string>());
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            // The player's models are static: the next test starts as a new process does, with none.
            Minerel.Manager.Player.Clear();
            // An IOException while deleting, such as a file still held open, is ignored, so
            // cleanup does not fail the test.
            try { Directory.Delete(data, true); } catch (IOException) { }
        }

        /// <summary>
        /// All tasks go into one TaskListInfo and one Connect; the callbacks report only on the
        /// list as a whole, and the error reported is returned, or null on success.
        /// </summary>
        static NetworkManager.ErrorResponse Connect(params ApiTask[] tasks)
        {
            bool done = false;
            NetworkManager.ErrorResponse error = null;
            var info = new NetworkManager.TaskListInfo(tasks.ToList());
            info.OnSuccess += () => done = true;
            info.OnError += e => { error = e; done = true; };
            NetworkManager.I.Connect(info);
            var clock = Stopwatch.StartNew();
            // Nothing answers unless the loop is stepped: EngineLoop runs until a callback fires,
            // and the assertion fails after 30 seconds, naming each task's path.
            while (!done)
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(30), "no answer to " + string.Join(", ", tasks.Select(t => t.Path)));
                EngineLoop.Step();
            }
            return error;
        }

        [Fact]
        public void ReadTasksParseTheAnswers()
        {
            // Each read task is sent alone, so a failure names exactly that task's path and error
            // message.
            foreach (var task in new ApiTask[]
            {
                new UserTask(), new MypageTask(), new MypageBannerTask(), new AnnouncementTask(), new GiftsTask(),
                new GiftsReceivedTask(), new CharactersTask(), new ItemsTask(), new CharactersLevelupCampaignTask(),
                new OrderTask(), new GachasTask(), new GachasLineupTask("1"), new ShopProductsTask(),
                new FetchAndroidProductsTask(), new PaymentOrdersAndroidTask(), new MainStoryTask(), new EventStoryTask(),
                new CharacterStoryProfilesTask(), new CinderellaMatchTask(), new EventMatchTask(), new RankingEventTask(),
                new StoriesTask(), new SuccessProgressTask(), new SupportersTask(), new GetTutorialProgressTask(),
                new ApologiesTask(), new GachasPickupTask("1"), new EventMatchDescriptionTask(1), new FetchIosProductsTask(),
                new PaymentOrdersIosTask(),
            })
            {
                var error = Connect(task);
                Assert.True(error == null, task.Path + ": " + error?.errorMessage);
            }
        }

        [Fact]
        public void ReceivedGiftsLeaveTheUnreceivedList()
        {
            Assert.Null(Connect(new GiftsTask()));
            var ids = Minerel.Manager.Player.GiftUnReceived.Get.gifts.Select(g => g.id).ToList();
            // The signed-up player must start with gifts, or the checks below would pass without
            // receiving anything.
            Assert.NotEmpty(ids);

            var receive = new GiftReceiveNotifyTask();
            receive.Param.GiftIds.AddRange(ids);
            Assert.Null(Connect(receive));

            Assert.Null(Connect(new GiftsTask()));
            Assert.Empty(Minerel.Manager.Player.GiftUnReceived.Get.gifts);
            Assert.Null(Connect(new GiftsReceivedTask()));
            // Both sides are sorted, so only the set of ids is compared, not their order.
            Assert.Equal(ids.OrderBy(i => i), Minerel.Manager.Player.GiftReceived.Get.gifts.Select(g => g.id).OrderBy(i => i));
        }

        [Fact]
        public void ActRecoverySpendsStarsAndFillsTheAct()
        {
            Assert.Null(Connect(new UserTask()));
            var before = Minerel.Manager.Player.User.Get.user;
            int act = before.act, stars = before.Star;

            var recover = new UserRecoveryActTask();
            // Star is chosen as the payment, so the star count must fall while act rises.
            recover.Param.resourceType = UserRecoveryActTask.ResourceType.Star;
            Assert.Null(Connect(recover));

            var after = Minerel.Manager.Player.User.Get.user;
            Assert.True(after.act > act);
            Assert.True(after.Star < stars);
        }

        /// <summary>The owned characters that are neither the captain nor in a starting position, after reading both.</summary>
        static List<Minerel.Model.Character> Spare()
        {
            Assert.Null(Connect(new CharactersTask(), new OrderTask()));
            var order = Minerel.Manager.Player.Team.Get.order;
            // Bench members stay spare; the starting positions and the captain id are excluded.
            var starting = order.characters.Where(m => !m.IsBenchMember).Select(m => m.id).Append(order.captainId).ToList();
            // Anything whose id is in that list is left out, so the captain counts as taken even
            // when benched.
            return Minerel.Manager.Player.Character.Characters.Where(c => !starting.Contains(c.id)).ToList();
        }

        [Fact]
        public void GachaDrawSpendsStarsAndAddsTheCharacters()
        {
            Assert.Null(Connect(new UserTask(), new CharactersTask(), new ItemsTask(), new GachasTask()));
            int stars = Minerel.Manager.Player.User.Get.user.Star, owned = Minerel.Manager.Player.Character.Characters.Count;
            // The first gacha that offers a star-priced variation; that same variation is put into
            // the draw's Param.
            var gacha = Minerel.Manager.Player.Gacha.Get.gachas.First(g => g.variations.Any(v => v.resourceType == Minerel.Model.GachaVariation.ResourceType.Star));
            var draw = new GachasVariationsTask(gacha.id.ToString())
            {
                Param = { gachaVariation = gacha.variations.First(v => v.resourceType == Minerel.Model.GachaVariation.ResourceType.Star) }
            };
            Assert.Null(Connect(draw, new GachasTask()));

            Assert.NotEmpty(draw.Characters);
            Assert.True(Minerel.Manager.Player.User.Get.user.Star < stars);
            Assert.Null(Connect(new CharactersTask()));
            Assert.True(Minerel.Manager.Player.Character.Characters.Count > owned);
            // Each drawn character is found by id after a fresh character read.
            Assert.All(draw.Characters, c => Assert.NotNull(Minerel.Manager.Player.Character.GetCharacterById(c.id)));
        }

        [Fact]
        public void SavedOrderIsWhatTheNextOrderReadReturns()
        {
            Spare();
            // CreateMyOrder gives an editable order built from the read one; slot 1's character is
            // noted before slots 1 and 2 are swapped.
            var order = Minerel.Manager.Player.Team.Get.order.CreateMyOrder();
            var first = order.GetOrderCharacter(1).id;
            Assert.True(order.SwapCharacter(1, 2));
            var save = new OrderSaveTask();
            save.SetRequestParam(order.GetTeamCharacterSaveList(), order.CaptainId);
            Assert.Null(Connect(save));

            // Setting the stored order to null makes the check rest only on the reread.
            Minerel.Manager.Player.Team.Get.order = null;
            Assert.Null(Connect(new OrderTask()));
            // The character that was at slot 1 now bats second.
            Assert.Equal(first, Minerel.Manager.Player.Team.Get.order.characters.Single(m => m.battingOrder == 2).id);
        }

        [Fact]
        public void LevelupRaisesExpAndUsesUpTheMaterials()
        {
            var spare = Spare();
            var target = Minerel.Manager.Player.Character.Characters.First(c => c.id == Minerel.Manager.Player.Team.Get.order.captainId);
            int exp = target.exp;
            var levelup = new CharactersLevelupTask();
            levelup.Param.characterId = target.id;
            // The first two spares are the materials; the target is the captain, which Spare never
            // returns.
            levelup.Param.stuffs = spare.Take(2).Select(a => a.id).ToList();
            // LevelupSetupView's preview, which the server's gain matches but for the quality's factor.
            int preview = target.GetTotalLevelupExp(levelup.Param.stuffs);
            Assert.Null(Connect(levelup));

            Assert.Null(Connect(new CharactersTask()));
            // The quality multiplies the preview: Super 2, Great 1.5, otherwise 1; e.g. a preview
            // of 300 with Great adds 450, and the int cast drops any fraction.
            double factor = levelup.ResponseLevelupQuality == Minerel.Model.LevelupQuality.Super ? 2 : levelup.ResponseLevelupQuality == Minerel.Model.LevelupQuality.Great ? 1.5 : 1;
            Assert.Equal(exp + (int)(preview * factor), Minerel.Manager.Player.Character.GetCharacterById(target.id).exp);
            // The list overload of GetCharacterById finds none of the spent materials.
            Assert.Empty(Minerel.Manager.Player.Character.GetCharacterById(levelup.Param.stuffs));
        }

        [Fact]
        public void SaleRemovesTheCharactersAndPaysTheClubBudget()
        {
            var spare = Spare();
            // One of them levelled up first, so that its price grows with its level.
            var levelup = new CharactersLevelupTask();
            levelup.Param.characterId = spare[0].id;
            // spare[2] is the material, so it is not among the first two characters sold below.
            levelup.Param.stuffs = new List<ulong> { spare[2].id };
            Assert.Null(Connect(levelup, new CharactersTask { CacheEnabled = false }, new UserTask { CacheEnabled = false }));
            Assert.True(Minerel.Manager.Player.Character.GetCharacterById(spare[0].id).level > 1);
            var budget = Minerel.Manager.Player.User.Get.user.clubBudget;
            var sell = new CharactersSellTask();
            sell.Param.Stuffs = new List<ulong>(spare.Take(2).Select(c => c.id));
            // SellModeFooter's total, which the confirmation shows.
            var shown = sell.Param.Stuffs.Sum(id => (long)Minerel.Scene.CharacterSellPrices.GetClubBudget(Minerel.Manager.Player.Character.GetCharacterById(id)));
            var user = new UserTask();
            user.CacheEnabled = false;
            // The sale and an uncached user read go in one call, so the budget read reflects the
            // sale.
            Assert.Null(Connect(sell, user));

            Assert.Equal(budget + (ulong)shown, Minerel.Manager.Player.User.Get.user.clubBudget);
            Assert.Null(Connect(new CharactersTask()));
            Assert.Empty(Minerel.Manager.Player.Character.GetCharacterById(sell.Param.Stuffs));
        }

        [Fact]
        public void ReadingAMainStorySectionMarksItReadAndGrantsItsReward()
        {
            var chapters = new MainStoryTask();
            Assert.Null(Connect(chapters, new UserTask()));
            var sections = new MainStorySectionTask(chapters.GetResult().First().id.ToString());
            Assert.Null(Connect(sections));
            // The first unread section of the first chapter.
            var section = sections.results.sections.First(s => s.StateEnum == Minerel.Model.Section.State.Unread);
            int stars = Minerel.Manager.Player.User.Get.user.Star;

            var read = new MainStorySectionUpdateTask(section.id.ToString());
            Assert.Null(Connect(read, sections));
            Assert.Equal(Minerel.Model.Section.State.Read, sections.results.sections.Single(s => s.id == section.id).StateEnum);
            // The reward must be stars, and the user in the update's answer has more stars than
            // before.
            Assert.True(read.accepted.reward.IsStar());
            Assert.True(read.accepted.user.Star > stars);
        }
    }
}

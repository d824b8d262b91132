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
    public class ServerTaskTests : IDisposable
    {
        readonly string data = Path.Combine(Path.GetTempPath(), "minerel-tasks-" + Guid.NewGuid().ToString("N"));

        public ServerTaskTests()
        {
            TitleJobTests.Start(TitleJobTests.StartServer(), data, new List<string>());
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            // The player's models are static: the next test starts as a new process does, with none.
            Minerel.Manager.Player.Clear();
            try { Directory.Delete(data, true); } catch (IOException) { }
        }

        static NetworkManager.ErrorResponse Connect(params ApiTask[] tasks)
        {
            bool done = false;
            NetworkManager.ErrorResponse error = null;
            var info = new NetworkManager.TaskListInfo(tasks.ToList());
            info.OnSuccess += () => done = true;
            info.OnError += e => { error = e; done = true; };
            NetworkManager.I.Connect(info);
            var clock = Stopwatch.StartNew();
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
            foreach (var task in new ApiTask[]
            {
                new UserTask(), new MypageTask(), new MypageBannerTask(), new AnnouncementTask(), new GiftsTask(),
                new GiftsReceivedTask(), new CharactersTask(), new ItemsTask(), new CharactersLevelupCampaignTask(),
                new OrderTask(), new GachasTask(), new GachasLineupTask("1"), new ShopProductsTask(),
                new FetchAndroidProductsTask(), new PaymentOrdersAndroidTask(), new MainStoryTask(), new EventStoryTask(),
                new CharacterStoryProfilesTask(), new CinderellaMatchTask(), new EventMatchTask(), new RankingEventTask(),
                new StoriesTask(), new SuccessProgressTask(), new SupportersTask(), new GetTutorialProgressTask(),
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
            Assert.NotEmpty(ids);

            var receive = new GiftReceiveNotifyTask();
            receive.Param.GiftIds.AddRange(ids);
            Assert.Null(Connect(receive));

            Assert.Null(Connect(new GiftsTask()));
            Assert.Empty(Minerel.Manager.Player.GiftUnReceived.Get.gifts);
            Assert.Null(Connect(new GiftsReceivedTask()));
            Assert.Equal(ids.OrderBy(i => i), Minerel.Manager.Player.GiftReceived.Get.gifts.Select(g => g.id).OrderBy(i => i));
        }

        [Fact]
        public void ActRecoverySpendsStarsAndFillsTheAct()
        {
            Assert.Null(Connect(new UserTask()));
            var before = Minerel.Manager.Player.User.Get.user;
            int act = before.act, stars = before.Star;

            var recover = new UserRecoveryActTask();
            recover.Param.resourceType = UserRecoveryActTask.ResourceType.Star;
            Assert.Null(Connect(recover));

            var after = Minerel.Manager.Player.User.Get.user;
            Assert.True(after.act > act);
            Assert.True(after.Star < stars);
        }
    }
}

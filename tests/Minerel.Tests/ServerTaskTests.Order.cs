using System.Linq;
using Minerel.Model;
using Minerel.Network;
using UniRx;
using UnityEngine;
using Xunit;

namespace Minerel.Tests
{
    public partial class ServerTaskTests
    {
        [Fact]
        public void RecommendFillsTheStartersWhenDrawsGaveCopiesOfOwnedCharacters()
        {
            Assert.Null(Connect(new UserTask(), new CharactersTask(), new ItemsTask(), new GachasTask()));
            var ten = Minerel.Manager.Player.Gacha.Get.gachas.SelectMany(g => g.variations.Select(v => (g, v))).First(p => p.v.packCount == 10);
            var draw = new GachasVariationsTask(ten.g.id.ToString()) { Param = { gachaVariation = ten.v } };
            Assert.Null(Connect(draw, new OrderTask()));
            var order = Minerel.Manager.Player.Team.Get.order.CreateMyOrder();

            bool running = true;
            Observable.FromCoroutine(() => order.ReplaceRecommendComposition(OrderRecommendEnum.Balance, p => running = p)).Subscribe();
            for (int frame = 0; running && frame < 600; frame++)
            {
                EngineLoop.Step();
            }
            Assert.False(running, "the recommendation did not finish");
            var starters = order.GetStartingMemberList().Where(m => m.id != 0).ToList();
            Assert.Equal(9, starters.Count);
            Assert.Equal(9, starters.Select(m => m.Character.CharacterMaster.groupId).Distinct().Count());
        }
    }
}

using System.Linq;
using Minerel.Model;
using Minerel.Network;
using Minerel.Scene;
using Xunit;
using Game = Minerel.Match.Data.Game;

namespace Minerel.Tests
{
    public partial class ServerTaskTests
    {
        [Fact]
        public void CinderellaMatchSpendsActAndItsRecordParsesIntoTheGame()
        {
            var list = new CinderellaMatchTask();
            Assert.Null(Connect(list, new UserTask(), new CharactersTask(), new OrderTask()));
            var opponent = list.CinderellaMatches.cinderellaMatches.First();
            int act = Minerel.Manager.Player.User.Get.user.act;
            var enemy = new CinderellaMatchEnemyOrderTask(opponent.slot);
            var playball = new CinderellaMatchPlayballTask(opponent.slot);
            Assert.Null(Connect(enemy));
            Assert.Null(Connect(playball));

            var rival = MatchEnemyOrder.CreateOpponent(opponent.schoolName, opponent.schoolSuffix, opponent.batFirst, enemy.CinderellaMatchEnemyOrder.order);
            var mine = new MatchConfirmationUser();
            mine.SetMyCinderellaMatchData(rival.batFirst);
            var game = new Game();
            game.SetPlayerTeam(mine);
            game.SetRivalTeam(rival);
            var match = playball.CinderellaMatchResults.match;
            game.SetMatchResult(match);

            Assert.Equal(2 * match.innings.Count, game.innings.Count);
            var ours = Minerel.Manager.Player.Team.Get.order.characters.Select(c => c.id).ToList();
            Assert.All(game.innings.Where(i => i.IsPlayerTurn).SelectMany(i => i.atBats), a => Assert.Contains(a.batter.memberId, ours));
            Assert.Equal(match.inningScores.top.Sum() + match.inningScores.bottom.Sum(), game.playerScore + game.rivalScore);
            Assert.True(playball.CinderellaMatchResults.user.act < act);
            var user = new UserTask { CacheEnabled = false };
            Assert.Null(Connect(user));
            Assert.True(Minerel.Manager.Player.User.Get.user.act < act);
        }
    }
}

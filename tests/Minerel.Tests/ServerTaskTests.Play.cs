/*
 * Checks the play modes' requests against the server: cinderella and event matches, story reads,
 * rankings, a training run and the device transfer by mail code. The match tests send the enemy
 * order and playball tasks, rebuild a Game from the returned record with Play, and compare its
 * innings, scores and win with what the next list or events read reports. The story tests send an
 * update for one unread entry and put the same read task object into that Connect call, so its
 * results show the new state. MailedCode captures console output while a request runs to read the
 * code the server prints, which the transfer test then sends back as a token.
 */
using System.Linq;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using Minerel.Network.StoryListSuccess;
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
            // The first opponent in the list; its slot names it in both the enemy order and the
            // playball requests.
            var opponent = list.CinderellaMatches.cinderellaMatches.First();
            // Act before playing; the playball together with an uncached user read must leave it
            // lower.
            int act = Minerel.Manager.Player.User.Get.user.act;
            var enemy = new CinderellaMatchEnemyOrderTask(opponent.slot);
            var playball = new CinderellaMatchPlayballTask(opponent.slot);
            Assert.Null(Connect(enemy));
            // The enemy order is sent on its own before playball, and playball goes with an
            // uncached user read so that act reflects the match's cost.
            Assert.Null(Connect(playball, new UserTask { CacheEnabled = false }));

            // The enemy order answer lists the same character ids, in the same order, as the list
            // entry showed for that opponent.
            Assert.Equal(opponent.order.characters.Select(c => c.id), enemy.CinderellaMatchEnemyOrder.order.characters.Select(c => c.id));
            var match = playball.CinderellaMatchResults.match;
            var game = Play(opponent.GetOpponentMatchConfirmationUser(), match);
            // Each inning in the record becomes two in the Game, a top and a bottom half, e.g. 9
            // record innings give 18.
            Assert.Equal(2 * match.innings.Count, game.innings.Count);
            // Both teams' scores in the Game add up to the sum of all half-inning scores in the
            // record.
            Assert.Equal(match.inningScores.top.Sum() + match.inningScores.bottom.Sum(), game.playerScore + game.rivalScore);
            Assert.True(Minerel.Manager.Player.User.Get.user.act < act);
            // The win the client reads from the record is the one the next list counts in its streak.
            list = new CinderellaMatchTask();
            Assert.Null(Connect(list));
            // A win gives a streak of 1 and a loss leaves 0, because this is the newly signed-up
            // player's first match against that opponent.
            Assert.Equal(game.IsWin ? 1 : 0, list.CinderellaMatches.cinderellaMatches.First().currentWinStreak);
        }

        /// <summary>The match's record set up as the confirmation scene does, after both teams.</summary>
        static Game Play(MatchConfirmationUser rival, MatchContent match)
        {
            // The player's side is filled from the player's data and the rival's batFirst flag.
            var mine = new MatchConfirmationUser();
            mine.SetMyCinderellaMatchData(rival.batFirst);
            var game = new Game();
            game.SetPlayerTeam(mine);
            game.SetRivalTeam(rival);
            game.SetMatchResult(match);
            return game;
        }

        [Fact]
        public void EventMatchIsMarkedPlayedAndEarnsPointsOnTheNextEventsRead()
        {
            var events = new EventMatchTask();
            Assert.Null(Connect(events, new UserTask(), new CharactersTask(), new OrderTask()));
            // The first event and its first unplayed match, so the playball turns isPlayed from
            // false to true.
            var eventMatch = events.Events.events.First();
            var match = eventMatch.matches.First(m => !m.isPlayed);
            var top = new EventMatchTopTask(eventMatch.id.ToString(), match.id.ToString());
            var enemy = new EventMatchEnemyOrderTask((int)eventMatch.id, (int)match.id);
            var playball = new EventMatchPlayballTask((int)eventMatch.id, (int)match.id);
            // Top and enemy order are read together before playball, and playball is sent with the
            // same events task so its results hold the state after the match.
            Assert.Null(Connect(top, enemy));
            Assert.Null(Connect(playball, events));

            Assert.Equal(top.MatchDetail.order.characters.Select(c => c.id), enemy.EventMatchEnemyOrder.order.characters.Select(c => c.id));
            // schoolSuffix is an index into the shared suffix list, so it must lie from 0 to Count
            // - 1.
            Assert.InRange(top.MatchDetail.schoolSuffix, 0, SharedConstants.I.schoolSuffixes.Count - 1);
            var game = Play(top.MatchDetail.GetOpponentMatchConfirmationUser(), playball.EventMatchResults.match);
            var after = events.Events.events.Single(e => e.id == eventMatch.id);
            Assert.True(after.matches.Single(m => m.id == match.id).isPlayed);
            // The stored isWon must match the win the client computes from the record.
            Assert.Equal(game.IsWin, after.matches.Single(m => m.id == match.id).isWon);
            // Points must strictly grow compared with the events read taken before the match.
            Assert.True(after.totalPoint > eventMatch.totalPoint);
        }

        [Fact]
        public void ReadEventAndCharacterStoriesShowReadOnTheNextRead()
        {
            var chapters = new EventStoryTask();
            Assert.Null(Connect(chapters, new UserTask()));
            // Sections of the first chapter; First below fails unless one of them is unread.
            var sections = new EventStorySectionTask(chapters.GetResult().First().id.ToString());
            Assert.Null(Connect(sections));
            var section = sections.results.sections.First(s => s.StateEnum == Section.State.Unread);
            // The update and the same sections task go in one Connect, so the reread fills
            // sections.results with the new state.
            Assert.Null(Connect(new EventStorySectionUpdateTask(section.id.ToString()), sections));
            Assert.Equal(Section.State.Read, sections.results.sections.Single(s => s.id == section.id).StateEnum);

            var profiles = new CharacterStoryProfilesTask();
            Assert.Null(Connect(profiles));
            var profile = profiles.GetResult().First(p => p.displayNew);
            var characters = new CharacterStoryCharactersTask(profile.characterProfileId.ToString());
            Assert.Null(Connect(characters));
            // A story that is unlocked and not yet read, taken across all characters of the first
            // profile marked new.
            var story = characters.GetResult().characters.SelectMany(c => c.stories).First(s => !s.Locked && s.state != (int)Section.State.Read);
            var read = new CharacterStoryUpdateTask(story.id.ToString());
            Assert.Null(Connect(read, characters));
            // Here state is an int, so it is compared with the Read enum value cast to int.
            Assert.Equal((int)Section.State.Read, characters.GetResult().characters.SelectMany(c => c.stories).Single(s => s.id == story.id).state);
            // The user in the update's answer is the very object stored as the player's user
            // model.
            Assert.Same(read.accepted.user, Minerel.Manager.Player.User.Get.user);
        }

        [Fact]
        public void RankingReadsPlaceThePlayerAndTheRewardGoesOnceToTheGiftBox()
        {
            var events = new RankingEventTask();
            Assert.Null(Connect(events, new UserTask(), new GiftsTask()));
            // The first ranking event's id drives every ranking request below.
            var id = events.RankingEvents.rankingEvents.First().id;
            int gifts = Minerel.Manager.Player.GiftUnReceived.Get.gifts.Count;
            var matches = new RankingMatchTask(id);
            // User ranking, records and matches are read in one call; the first two are checked
            // through Player models and the matches through the task.
            Assert.Null(Connect(new UserRankingTask(id), new RankingRecordsTask(id), matches));

            var ranking = Minerel.Manager.Player.UserRanking.Get;
            var records = Minerel.Manager.Player.RankingRecord.Get;
            Assert.Equal(id, ranking.rankingId);
            // Both reads agree on whether the player is ranked, and the player's own id appears
            // among the ranking around them.
            Assert.Equal(ranking.ranked, records.userInfo.ranked);
            Assert.Contains(records.userAroundRanking, r => r.userId == Minerel.Manager.Player.User.Get.user.id);
            // A distinct count equal to the full count means no two ranking matches share a slot.
            Assert.Equal(matches.RankingMatches.rankingMatches.Count, matches.RankingMatches.rankingMatches.Select(m => m.slot).Distinct().Count());

            Assert.Null(Connect(new RankingRewardTask(id), new GiftsTask()));
            // The reward adds exactly one unreceived gift, and a second claim for the same event
            // must return an error.
            Assert.Equal(gifts + 1, Minerel.Manager.Player.GiftUnReceived.Get.gifts.Count);
            Assert.NotNull(Connect(new RankingRewardTask(id)));
        }

        [Fact]
        public void FinishedTrainingRunPaysOutAndOpensTheStoryListSections()
        {
            Assert.Null(Connect(new StoriesTask(), new UserTask()));
            var story = Minerel.Manager.Player.SuccessStory.Stories.First(s => s.unlocked);
            var chapters = new ChaptersTask();
            Assert.Null(Connect(chapters));
            var id = chapters.Result.chapters.First().id.ToString();
            var sections = new SectionsTask(id);
            var partners = new PartnerCharactersTask(id);
            Assert.Null(Connect(sections, partners));
            // Before any run is finished, every section of the first chapter and of its partner
            // characters is locked.
            Assert.All(sections.Result.sections.Concat(partners.Result.partnerCharacters.SelectMany(p => p.sections)), s => Assert.False(s.IsUnlocked()));

            var start = new StoryStartTask(story.storyId);
            // Starting the story and reading progress in one call, so the stored progress names
            // the started story.
            Assert.Null(Connect(start, new SuccessProgressTask()));
            Assert.Equal(story.storyId, Minerel.Manager.Player.SuccessProgress.Get.storyId);
            var match = start.ResponseData.matches.First();
            var playball = new SuccessMatchPlayballTask(match.successMatchId);
            Assert.Null(Connect(playball, new SuccessProgressTask()));
            Assert.NotEmpty(playball.SuccessMatchResults.match.innings);
            // Single: after one playball, progress holds exactly one match record, the one just
            // played.
            Assert.Equal(match.successMatchId, Minerel.Manager.Player.SuccessProgress.Get.matchRecords.Single().successMatchId);

            // The club budget that the playball's answer reports is the base for the finish
            // payout.
            var budget = playball.SuccessMatchResults.user.clubBudget;
            var finish = new StoryFinishTask(story.storyId);
            // Finish is sent with uncached user and stories reads and the same sections and
            // partners tasks, so every check below sees the state after finishing.
            Assert.Null(Connect(finish, new UserTask { CacheEnabled = false }, new StoriesTask { CacheEnabled = false }, sections, partners));
            // The budget grows by the finish answer's convertedClubBudget, e.g. 1000 plus 250
            // gives 1250.
            Assert.Equal(budget + (ulong)finish.GetDeserialized<StoryFinishResponse>().convertedClubBudget, Minerel.Manager.Player.User.Get.user.clubBudget);
            Assert.Equal(1, Minerel.Manager.Player.SuccessStory.GetStory(story.storyId).finishCount);
            // At least one section in each list is now unlocked by the finished run.
            Assert.Contains(sections.Result.sections, s => s.IsUnlocked());
            Assert.Contains(partners.Result.partnerCharacters.SelectMany(p => p.sections), s => s.IsUnlocked());
        }

        [Fact]
        public void DeviceTransferByMailCodeMovesThePlayerAndAResetPasswordTakesItOver()
        {
            Assert.Null(Connect(new UserTask()));
            var id = Minerel.Manager.Player.User.Get.user.id;
            // The mail address is built from the user id, so each signed-up player registers a
            // distinct one.
            string email = "player" + id + "@example.com";
            var mail = new EmailTokensTask { Param = { email = email, password = "first", password_confirmation = "first" } };
            // Registering mail and password makes the server print a confirmation code, which is
            // read back here.
            var code = MailedCode(() => Connect(mail));
            // Until the code is confirmed, a pretransfer with these credentials fails.
            Assert.NotNull(Connect(new PretransferTask { Param = { email = email, password = "first" } }));
            Assert.Null(Connect(new EmailTokensConfirmTask { Param = { token = code } }));

            // Reissue prints a new code; sending it with a new password replaces the old one, so
            // the old password then fails and the new one finds the same user.
            code = MailedCode(() => Connect(new ReissueTokensTask { Param = { email = email } }));
            Assert.Null(Connect(new ReissueTokensReissueTask { Param = { token = code, password = "second", password_confirmation = "second" } }));
            Assert.NotNull(Connect(new PretransferTask { Param = { email = email, password = "first" } }));
            var pretransfer = new PretransferTask { Param = { email = email, password = "second" } };
            Assert.Null(Connect(pretransfer));
            // The models hold the id as int, so the user id is cast to compare.
            Assert.Equal((int)id, pretransfer.Model.user.id);

            var transfer = new TransfersEmailTask { Param = { email = email, password = "second" } };
            Assert.Null(Connect(transfer));
            Assert.Equal((int)id, transfer.Model.userId);
            // Storing the transfer's identifier makes the next request use the transferred
            // account, and the uncached user read confirms it has the same id.
            AuthUtil.SetIdentifier(transfer.Model.identifier);
            Assert.Null(Connect(new UserTask { CacheEnabled = false }));
            Assert.Equal(id, Minerel.Manager.Player.User.Get.user.id);
        }

        /// <summary>The code that the server's stand-in mails (prints) while the request is sent.</summary>
        static string MailedCode(System.Func<NetworkManager.ErrorResponse> send)
        {
            // Console output is redirected only while send runs and is restored in finally, even
            // when the assertion inside throws.
            var console = System.Console.Out;
            var printed = new System.IO.StringWriter();
            // TextWriter.Synchronized serializes writes to the capture buffer, which matters if
            // the server prints from another thread.
            System.Console.SetOut(System.IO.TextWriter.Synchronized(printed));
            try { Assert.Null(send()); }
            finally { System.Console.SetOut(console); }
            // The digits after the first "code " in the output; if no match is found, the group is
            // empty and an empty string is returned.
            return System.Text.RegularExpressions.Regex.Match(printed.ToString(), @"code (\d+)").Groups[1].Value;
        }
    }
}

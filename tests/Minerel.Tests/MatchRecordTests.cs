/*
 * Builds a match record as JSON from helper strings, parses it through the event match playball
 * task and turns it into a Game as the match scenes do. The tests then check half-innings, scores,
 * batting and pitching figures, the record sheet's order and the choice of MVP. The constructor
 * installs shared constants with the same result ids the record uses, so the game code reads hits,
 * home runs, outs and tag-ups from them. Play, Lineup, Innings and Ab are shared by all the tests.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Manager;
using Minerel.Match.Data;
using Minerel.Model.Constants;
using Minerel.Network;
using Xunit;
using Order = Minerel.Model.Team;
using OrderCharacter = Minerel.Model.TeamCharacter;

namespace Minerel.Tests
{
    public class MatchRecordTests
    {
        // Result ids as the shared constants give them; 8 is none of them (a walk).
        const int Hit = 1, Double = 2, HomeRun = 4, Out = 5, StrikeOut = 6, TagUp = 7, Walk = 8;

        // The player bats second (11, 12, 13; pitcher 19), the rival first (21, 22; pitcher 29).
        static readonly string Record = "\"inningScores\":{\"top\":[1,0,0],\"bottom\":[2,2]}," + Innings(
            new[] { Ab(19, 21, HomeRun, 0, 1, 0), Ab(19, 22, StrikeOut, 3, 1, 0) },
            new[] { Ab(29, 11, Hit, 0, 0, 1, 11), Ab(29, 12, HomeRun, 0, 2, 1), Ab(29, 13, StrikeOut, 3, 2, 1) },
            new[] { Ab(19, 21, Out, 1, 1, 2), Ab(19, 22, Hit, 1, 1, 2, 22), Ab(19, 21, StrikeOut, 3, 1, 2, 22) },
            new[] { Ab(29, 11, Walk, 0, 2, 1, 11), Ab(29, 13, Double, 0, 3, 1, 0, 0, 13), Ab(29, 12, TagUp, 1, 4, 1) },
            new[] { Ab(19, 22, StrikeOut, 3, 1, 4) },
            new string[0]);

        /// <summary>
        /// xUnit makes a new instance for each test, so the constants are in place before each
        /// Play. Walk (8) is given no field here.
        /// </summary>
        public MatchRecordTests()
        {
            SharedConstants.I = new Constants { match = new Constants.Match { liveResult = new Constants.Match.LiveResult {
                hit = Hit, twoBaseHit = Double, threeBaseHit = 3, homerun = HomeRun, defencedOut = Out, strikeout = StrikeOut, tagUp = TagUp } } };
        }

        [Fact]
        public void PlayedRecordGivesInningsAtBatsAndScore()
        {
            var game = Play(Record);

            // The three JSON innings become six half-innings; the last bottom is empty, as no
            // at-bats were played in it.
            Assert.Equal(new[] { 2, 3, 3, 3, 1, 0 }, game.innings.Select(a => a.atBats.Count));
            Assert.True(game.innings[1].IsPlayerTurn && !game.innings[1].IsTop && !game.innings[0].IsPlayerTurn);
            Assert.True(game.innings[5].IsNoAfter);
            Assert.True(game.IsWin);
            // Player runs come from the last offence score of its halves (2, then 4); the rival's
            // single run is the leading home run.
            Assert.Equal((4, 1), (game.playerScore, game.rivalScore));

            // The score board steps each inning's sequence; the bottom of the first shows its
            // go-ahead home run's two runs once that animation has played.
            game.innings[0].sequence = Inning.Sequence.End;
            game.innings[1].sequence = Inning.Sequence.AfterAnimation;
            // The tuple is (top, bottom), the rival first: the first bottom's two runs count once
            // it is AfterAnimation, and all halves at End give the full (1, 4).
            Assert.Equal(Tuple(1, 2), game.GetTotalScore());
            game.innings.ForEach(a => a.sequence = Inning.Sequence.End);
            Assert.Equal(Tuple(1, 4), game.GetTotalScore());
        }

        // A walk and a sacrifice fly are no at-bat; the fly's run is still an RBI; a serial number
        // counts only the at-bats before it.
        [Theory]
        [InlineData(11ul, 99, 1, 1, 0)]
        [InlineData(12ul, 99, 1, 1, 3)]
        [InlineData(12ul, 11, 1, 1, 2)]
        [InlineData(13ul, 99, 2, 1, 1)]
        public void BatterFiguresUpToAnAtBat(ulong memberId, int serialNumber, int atBats, int hits, int rbi)
        {
            // For batter 13 with serial 99: a strikeout and then a double that lifts the score
            // from 2 to 3, so 2 at-bats, 1 hit, 1 RBI.
            var result = Play(Record).playerTeam.GetMember(memberId).battingHistory.GetResult(serialNumber);

            Assert.Equal((atBats, hits, rbi), (result.numOfAtBat, result.numOfHits, result.rbi));
        }

        [Fact]
        public void PitcherFiguresCountTheOtherSidesAtBats()
        {
            var game = Play(Record);

            var player = game.playerTeam.GetMember(19).pitchingHistory.GetResult();
            // Pitcher 19 faced six rival at-bats: three strikeouts, a home run and a single, and
            // the one run from that home run.
            Assert.Equal((3, 2, 1), (player.numOfStrikeout, player.numOfHits, player.numOfScoresLost));
            var rival = game.rivalTeam.GetMember(29).pitchingHistory.GetResult(5);
            // With serial 5 only the hit and the two-run home run against 29 count, not the
            // strikeout that follows them in the same half.
            Assert.Equal((0, 2, 2), (rival.numOfStrikeout, rival.numOfHits, rival.numOfScoresLost));
        }

        [Fact]
        public void RecordSheetFollowsTheOrderWithBenchLast()
        {
            var calculator = new RecordCalculator(Play(Record), Lineup());
            var records = calculator.Records;

            // The lineup is given unsorted; rows come out in batting order 1 to 4, and 14 (order
            // 10) comes last.
            Assert.Equal(new ulong[] { 11, 12, 13, 19, 14 }, records.Select(a => a.teamCharacter.id));
            // Batter 12 has two plate appearances but one at-bat, as the tag-up is not counted;
            // the home run gives 4 total bases and 3 RBIs.
            Assert.Equal((2, 1, 4, 3), (records[1].PlateAppearances, records[1].AtBats, records[1].TotalBases, records[1].Rbi));
            Assert.Equal(1.0, records[1].BattingAverage);
            Assert.Equal(1.0, records[0].RC);
            // Only 12 has the most RBIs (3), so it alone is MVP.
            Assert.Equal(new[] { false, true, false, false, false }, records.Select(a => calculator.isMvp(a.teamCharacter)));
        }

        // RBIs rank first; equal figures make both MVP; a game with no hit or RBI has none.
        [Theory]
        [InlineData(Hit, TagUp, false, true)]
        [InlineData(HomeRun, HomeRun, true, true)]
        [InlineData(Walk, StrikeOut, false, false)]
        public void MvpChoice(int first, int second, bool firstIsMvp, bool secondIsMvp)
        {
            // Only the first bottom half is built: with (Hit, TagUp) the runner on first scores on
            // the tag-up, so 12 has the RBI and 11 only a hit; with two home runs each batter
            // drives in one.
            int score = first == HomeRun ? 1 : 0;
            var record = Innings(new string[0], new[] {
                Ab(29, 11, first, 0, score, 0, first == HomeRun ? 0ul : 11),
                Ab(29, 12, second, second == StrikeOut ? 1 : 0, score + (second == StrikeOut ? 0 : 1), 0) });
            var calculator = new RecordCalculator(Play(record), Lineup());

            Assert.Equal(firstIsMvp, calculator.isMvp(calculator.Records[0].teamCharacter));
            Assert.Equal(secondIsMvp, calculator.isMvp(calculator.Records[1].teamCharacter));
        }

        // The record as the event match's playball task parses it, set up as the confirmation and
        // animation scenes do (the teams without their master characters).
        static Game Play(string innings)
        {
            var task = new EventMatchPlayballTask(1, 1);
            // The response text is set by reflection and wrapped in the match object with an empty
            // result, then parsed as a reply would be.
            typeof(ApiTask).GetProperty("ResponseText").SetValue(task, "{\"match\":{" + innings + ",\"result\":{}}}");
            Assert.True(task.Parse());
            // UpdateModel runs only after Parse has succeeded.
            task.UpdateModel();

            // isBatFirst false puts the player in the bottom halves, matching the record.
            var game = new Game { isBatFirst = false };
            game.playerTeam = new Team(true) { members = Members(11, 12, 13, 19, 14) };
            game.rivalTeam = new Team(false) { members = Members(21, 22, 29) };
            // The result, then the animation info, then the histories, in the order the scenes
            // call them.
            game.SetMatchResult(task.EventMatchResults.match);
            game.SetAnimationInfo();
            game.CreatePlayerHistory();
            return game;
        }

        static Member[] Members(params ulong[] ids)
        {
            // Members carry only ids, not their master characters.
            return ids.Select(id => new Member { id = id }).ToArray();
        }

        static Order Lineup()
        {
            // The list order differs from battingOrder so the sheet's sorting is tested.
            var characters = new List<OrderCharacter> {
                new OrderCharacter { id = 14, battingOrder = 10, position = 0 },
                new OrderCharacter { id = 19, battingOrder = 4, position = 1 },
                new OrderCharacter { id = 12, battingOrder = 2, position = 3 },
                new OrderCharacter { id = 11, battingOrder = 1, position = 2 },
                new OrderCharacter { id = 13, battingOrder = 3, position = 4 },
            };
            return new Order { characters = characters };
        }

        /// <summary>
        /// Arrays are paired as top and bottom; an odd last array gets an empty bottom. The
        /// record's six arrays make three innings, and MvpChoice's two make one inning with an
        /// empty top.
        /// </summary>
        static string Innings(params string[][] halves)
        {
            var innings = new List<string>();
            for (int i = 0; i < halves.Length; i += 2)
            {
                innings.Add("{\"top\":[" + string.Join(",", halves[i]) + "],\"bottom\":[" + string.Join(",", i + 1 < halves.Length ? halves[i + 1] : new string[0]) + "]}");
            }
            return "\"innings\":[" + string.Join(",", innings) + "]";
        }

        /// <summary>
        /// Runner ids on first, second and third, 0 for an empty base; speed, breaking ball and
        /// skills are the same in every at-bat.
        /// </summary>
        static string Ab(ulong pitcher, ulong hitter, int result, int outs, int offence, int defense, ulong first = 0, ulong second = 0, ulong third = 0)
        {
            return "{\"pitcherId\":" + pitcher + ",\"hitterId\":" + hitter + ",\"hitterSkillIds\":[],\"pitcherSkillIds\":[],\"ballSpeed\":132.4,\"breakingBallId\":0,\"result\":" + result
                + ",\"afterGameSituation\":{\"outCount\":" + outs + ",\"offenceScore\":" + offence + ",\"defenseScore\":" + defense
                + ",\"baseSituation\":[" + first + "," + second + "," + third + "]}}";
        }

        static System.Tuple<int, int> Tuple(int top, int bottom)
        {
            // Matches the System.Tuple that GetTotalScore is compared with in Assert.Equal.
            return System.Tuple.Create(top, bottom);
        }
    }
}

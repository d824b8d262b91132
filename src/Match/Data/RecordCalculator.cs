/*
 * Builds one batting record per member of the player's order from the at-bats in the player's half
 * innings. Each Record keeps that member's at-bats and derives counts, total bases, runs batted
 * in, average and RC from them every time they are read. isMvp compares one member's record with
 * the best record, ranked by runs batted in, then home runs, hits and total bases.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Model;

namespace Minerel.Match.Data
{
    /// <summary>
    /// 試合記録からプレイヤー側の選手ごとの打撃成績を集計する
    /// </summary>
    public class RecordCalculator
    {
        /// <summary>
        /// 1選手の成績
        /// </summary>
        public class Record
        {
            public TeamCharacter teamCharacter;

            /// <summary>
            /// この選手の打席
            /// </summary>
            public List<AtBat> atBats = new List<AtBat>();

            public Record(TeamCharacter teamCharacter)
            {
                this.teamCharacter = teamCharacter;
            }

            /// <summary>
            /// 打席数
            /// </summary>
            public int PlateAppearances { get { return atBats.Count; } }

            /// <summary>
            /// 打数（打席数から四死球と犠牲フライを除く）
            /// </summary>
            public int AtBats { get { return atBats.Count(a => !a.IsWalk && !a.IsSacrificeFly); } }

            public int Hits { get { return atBats.Count(a => a.IsHit); } }

            public int HomeRun { get { return atBats.Count(a => a.IsHomeRun); } }

            public int Walks { get { return atBats.Count(a => a.IsWalk); } }

            /// <summary>
            /// 塁打
            /// </summary>
            public int TotalBases
            {
                get
                {
                    // Example: one single, one double and one home run give 1 + 2 + 4 = 7.
                    return atBats.Count(a => a.IsSingle)
                        + atBats.Count(a => a.IsDouble) * 2
                        + atBats.Count(a => a.IsTriple) * 3
                        + atBats.Count(a => a.IsHomeRun) * 4;
                }
            }

            /// <summary>
            /// 打点
            /// </summary>
            public int Rbi { get { return atBats.Sum(a => a.Point); } }

            /// <summary>
            /// 打率。打数がなければ 0
            /// </summary>
            public double BattingAverage { get { return AtBats == 0 ? 0 : (double)Hits / AtBats; } }

            /// <summary>
            /// RC（得点創出）: (安打 + 四死球) × 塁打 ÷ (打数 + 四死球)
            /// </summary>
            public double RC
            {
                get
                {
                    int opportunities = AtBats + Walks;
                    // Example: 3 hits and 1 walk, with 7 total bases over 4 at-bats: (3 + 1) × 7 ÷
                    // (4 + 1) = 5.6.
                    return opportunities == 0 ? 0 : (double)(Hits + Walks) * TotalBases / opportunities;
                }
            }
        }

        private List<Record> records = new List<Record>();

        /// <summary>
        /// スタメンを打順に、その後にベンチメンバーを並べる
        /// </summary>
        public List<Record> Records { get { return records; } }

        public RecordCalculator(Game game, Model.Team order)
        {
            // Any missing input leaves Records empty, and isMvp then returns false for everyone.
            if (game == null || order == null || order.characters == null)
            {
                return;
            }

            var members = order.GetStartingMembers();
            members.AddRange(order.GetBenchMembers());

            // Only at-bats from the player's half innings are counted.
            var playerAtBats = game.innings.Where(a => a.IsPlayerTurn).SelectMany(a => a.atBats).ToList();
            // Empty slots (ID 0) get no record.
            foreach (var teamCharacter in members.Where(a => a.id != 0))
            {
                var record = new Record(teamCharacter);
                // At-bats are matched by member ID, so a member who never batted still gets a
                // record with all zeros.
                record.atBats.AddRange(playerAtBats.Where(a => a.batter.memberId == teamCharacter.id));
                records.Add(record);
            }
        }

        /// <summary>
        /// 打点・本塁打・安打・塁打の順で最も良い選手か。同じ成績なら全員、何も記録していなければ誰も MVP にしない
        /// </summary>
        public bool isMvp(TeamCharacter teamCharacter)
        {
            var record = records.FirstOrDefault(a => a.teamCharacter == teamCharacter || a.teamCharacter.id == teamCharacter.id);
            // A member with no runs batted in, hits or total bases is never MVP, even when
            // everyone is at zero.
            if (record == null || record.Rbi + record.Hits + record.TotalBases == 0)
            {
                return false;
            }

            // Example: A has 2 runs batted in and 1 home run, B has 2 and 0; A ranks first and
            // only A matches. Members with identical values in all four stats are both MVP.
            var best = records
                .OrderByDescending(a => a.Rbi)
                .ThenByDescending(a => a.HomeRun)
                .ThenByDescending(a => a.Hits)
                .ThenByDescending(a => a.TotalBases)
                .First();
            return record.Rbi == best.Rbi && record.HomeRun == best.HomeRun && record.Hits == best.Hits && record.TotalBases == best.TotalBases;
        }
    }
}

/*
 * Turns one server at-bat record into a replay record. The constructor builds the batter and
 * pitcher, a pitch name and speed string, and the situations before and after the at-bat. It then
 * works out which players scored by comparing the base runners before and after. Result checks
 * compare the server result ID with the shared live-result constants, so those constants must be
 * loaded before the checks are read. The scoring and comeback checks read only the two situations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.Manager;

namespace Minerel.Match.Data
{
    /// <summary>
    /// 1打席の記録。結果の判定はサーバーの結果IDを定数 (SharedConstants.I.match.liveResult) と比べて行う
    /// </summary>
    [Serializable]
    public class AtBat
    {
        /// <summary>
        /// 試合を通しての打席の通し番号 (1始まり)
        /// </summary>
        public int serialNumber;
        public int inningNumber;
        public bool topFlag;
        public bool isPlayerTurn;
        public int result;
        public PlayerBase batter;
        public Pitcher pitcher;
        public string ballTitle;
        public string ballSpeed;
        public GameSituation beforeGameSituation;
        public GameSituation afterGameSituation;

        /// <summary>
        /// この打席で生還した選手のメンバーID (先にホームを踏んだ順)
        /// </summary>
        public List<ulong> ReturnedPlayers = new List<ulong>();

        public AtBat(int serialNumber, int inningNumber, bool topFlag, bool isPlayerTurn, Model.MatchAtBat record, GameSituation before)
        {
            this.serialNumber = serialNumber;
            this.inningNumber = inningNumber;
            this.topFlag = topFlag;
            this.isPlayerTurn = isPlayerTurn;
            result = record.result;

            // スキル情報はプレイヤーの選手にしかないので、相手の選手はIDのみ
            if (isPlayerTurn)
            {
                batter = new PlayerBase(record.hitterId, record.hitterSkillIds);
                pitcher = new Pitcher(record.pitcherId);
            }
            else
            {
                batter = new PlayerBase(record.hitterId);
                pitcher = new Pitcher(record.pitcherId, record.pitcherSkillIds);
            }

            var breakingBall = Manager.Master.BreakingBall.Get(record.breakingBallId);
            // A breaking-ball ID with no master entry is shown as a straight ball.
            ballTitle = breakingBall != null ? breakingBall.title : "ストレート";
            // Math.Round rounds halves to even by default, so 142.5 gives "142km/h" and 143.5
            // gives "144km/h".
            ballSpeed = Math.Round(record.ballSpeed).ToString() + "km/h";

            beforeGameSituation = before;
            // Without a server after-situation, the same before object is reused, so Point is 0
            // and no one is counted as returned.
            afterGameSituation = record.afterGameSituation != null ? new GameSituation(isPlayerTurn, record.afterGameSituation) : before;

            // This must run last, because it reads both situations and Point.
            SetReturnedPlayers(record.hitterId);
        }

        /// <summary>
        /// 塁にいた走者と打者のうち、打席後に塁に残っていない者を前の塁から得点の数だけ生還とする
        /// </summary>
        private void SetReturnedPlayers(ulong hitterId)
        {
            // Runners are reversed so third base comes first, then second, then first, and empty
            // bases (ID 0) are dropped; the batter is added at the end.
            var candidates = Enumerable.Reverse(beforeGameSituation.baseSituation.runners).Where(r => r != 0).ToList();
            candidates.Add(hitterId);
            // Example: A is on first, C is on third and B bats; the score rises by 2 and
            // afterwards only B is on base. The candidates are C, A, B; C and A are gone, and
            // Take(2) keeps both. A runner put out also leaves the bases, which is why Take caps
            // the list at the runs scored.
            ReturnedPlayers = candidates
                .Where(r => !afterGameSituation.baseSituation.Contains(r))
                .Take(Point)
                .ToList();
        }

        /// <summary>
        /// この打席で入った得点
        /// </summary>
        public int Point { get { return Math.Max(0, afterGameSituation.Score - beforeGameSituation.Score); } }

        public bool IsScored { get { return Point > 0; } }

        public bool IsSingle { get { return result == SharedConstants.I.match.liveResult.hit; } }

        public bool IsDouble { get { return result == SharedConstants.I.match.liveResult.twoBaseHit; } }

        public bool IsTriple { get { return result == SharedConstants.I.match.liveResult.threeBaseHit; } }

        public bool IsHomeRun { get { return result == SharedConstants.I.match.liveResult.homerun; } }

        public bool IsHit { get { return IsSingle || IsDouble || IsTriple || IsHomeRun; } }

        public bool IsStrikeOut { get { return result == SharedConstants.I.match.liveResult.strikeout; } }

        /// <summary>
        /// 犠牲フライ
        /// </summary>
        public bool IsSacrificeFly { get { return result == SharedConstants.I.match.liveResult.tagUp; } }

        public bool IsOut
        {
            get
            {
                // Only strikeouts, sacrifice flies and the defended-out result count as outs; any
                // other non-hit result ID falls through to IsWalk.
                return IsStrikeOut || IsSacrificeFly || result == SharedConstants.I.match.liveResult.defencedOut;
            }
        }

        /// <summary>
        /// ヒットでもアウトでもなく塁に出た打席 (四死球)
        /// </summary>
        public bool IsWalk { get { return !IsHit && !IsOut; } }

        /// <summary>
        /// 試合の先制点になった打席か
        /// </summary>
        public bool IsFirstPoint { get { return IsScored && beforeGameSituation.playerScore == 0 && beforeGameSituation.rivalScore == 0; } }

        /// <summary>
        /// 攻撃側が追い付いたか
        /// </summary>
        public bool IsEqualized
        {
            // Example: trailing 2-3 before and 3-3 after is equalized; a later at-bat going from
            // 3-3 to 4-3 is not, since the offense was not behind before it.
            get { return beforeGameSituation.Score < beforeGameSituation.DefenseScore && afterGameSituation.Score == afterGameSituation.DefenseScore; }
        }

        /// <summary>
        /// 攻撃側が逆転したか
        /// </summary>
        public bool IsReversed
        {
            // An at-bat going from 2-3 to 4-3 is a reversal but not an equalizer; the two checks
            // never both hold for one at-bat.
            get { return beforeGameSituation.Score < beforeGameSituation.DefenseScore && afterGameSituation.Score > afterGameSituation.DefenseScore; }
        }
    }
}

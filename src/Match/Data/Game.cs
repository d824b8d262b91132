/*
 * Builds the replayable game from the two teams and the server's match record. isBatFirst comes
 * from SetPlayerTeam, and SetMatchResult uses it to decide whose turn each half inning is.
 * SetMatchResult walks the innings top then bottom, chaining each at-bat's after-situation into
 * the next at-bat's before-situation and carrying the running scores in playerScore and
 * rivalScore. SetAnimationInfo then picks each inning's presentation from those at-bats.
 * CreatePlayerHistory files every at-bat into its batter's and pitcher's histories by serial
 * number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.Model;
using Minerel.Scene;

namespace Minerel.Match.Data
{
    /// <summary>
    /// 再生する1試合分のデータ。両チームとサーバーの試合記録からイニングと打席を組み立てる
    /// </summary>
    [Serializable]
    public class Game
    {
        /// <summary>
        /// 1試合でピックアップ演出にするイニングの最大数
        /// </summary>
        private const int MaxPickupCount = 3;

        public Team playerTeam;
        public Team rivalTeam;

        /// <summary>
        /// プレイヤーが先攻か
        /// </summary>
        public bool isBatFirst;

        public int stadiumId;
        public int weather;
        /// <summary>
        /// When true, SetAnimationInfo leaves every inning as an announcement and adds no cut-in
        /// IDs.
        /// </summary>
        public bool skipMatchAnimation;

        /// <summary>
        /// These hold the running scores while SetMatchResult works; the inning-score sums replace
        /// them at the end when the server sends them.
        /// </summary>
        public int playerScore;
        public int rivalScore;

        public List<Inning> innings = new List<Inning>();

        /// <summary>
        /// カットインとピックアップで画像を読み込むメンバーID (1イニングに1つ)
        /// </summary>
        public List<ulong> cutinCharacterIdList = new List<ulong>();

        public bool IsWin { get { return playerScore > rivalScore; } }

        public bool IsLose { get { return playerScore < rivalScore; } }

        public bool IsDraw { get { return playerScore == rivalScore; } }

        public void SetPlayerTeam(MatchConfirmationUser user)
        {
            playerTeam = new Team(true, user);
            isBatFirst = user.batFirst;
        }

        public void SetRivalTeam(MatchConfirmationUser user)
        {
            rivalTeam = new Team(false, user);
        }

        /// <summary>
        /// 試合記録からイニングを作る。表・裏の順に並べ、裏の攻撃がない回も空のイニングとして入れる。
        /// 両チームを先に設定しておくこと
        /// </summary>
        public void SetMatchResult(MatchContent match)
        {
            // Everything is reset first, so a second call rebuilds from scratch; a null match
            // leaves no innings and a 0-0 score.
            innings.Clear();
            playerScore = 0;
            rivalScore = 0;

            if (match == null || match.innings == null)
            {
                return;
            }

            // Serial numbers run across the whole game, so the first at-bat is 1.
            int serialNumber = 0;
            for (int i = 0; i < match.innings.Count; i++)
            {
                var record = match.innings[i];
                int number = i + 1;
                // A null inning record still adds both halves, with no at-bats.
                AddInning(number, true, record == null ? null : record.top, TopPoint(match, i), ref serialNumber);
                AddInning(number, false, record == null ? null : record.bottom, BottomPoint(match, i), ref serialNumber);
            }

            if (match.inningScores != null)
            {
                // The server's per-inning totals override the scores traced through the at-bats.
                // Example: top [1,0,2] and bottom [0,3] give 3 and 3.
                int topScore = match.inningScores.top == null ? 0 : match.inningScores.top.Sum();
                int bottomScore = match.inningScores.bottom == null ? 0 : match.inningScores.bottom.Sum();
                playerScore = isBatFirst ? topScore : bottomScore;
                rivalScore = isBatFirst ? bottomScore : topScore;
            }
        }

        private static int? TopPoint(MatchContent match, int index)
        {
            // Returns null when the score list is missing or shorter than the innings, so
            // AddInning falls back to the runs counted from the at-bats.
            if (match.inningScores == null || match.inningScores.top == null || index >= match.inningScores.top.Count)
            {
                return null;
            }
            return match.inningScores.top[index];
        }

        private static int? BottomPoint(MatchContent match, int index)
        {
            if (match.inningScores == null || match.inningScores.bottom == null || index >= match.inningScores.bottom.Count)
            {
                return null;
            }
            return match.inningScores.bottom[index];
        }

        /// <summary>
        /// 打席前の状況は、回の初めは無死走者なしでそこまでの得点、以降は前の打席の後の状況
        /// </summary>
        private void AddInning(int number, bool isTop, List<MatchAtBat> records, int? point, ref int serialNumber)
        {
            // The player bats in the top when batting first, and in the bottom otherwise.
            bool isPlayer = isTop == isBatFirst;
            var inning = new Inning(number, isTop, isPlayer);
            innings.Add(inning);

            // Because this starts from playerScore and rivalScore, halves must be added in game
            // order.
            var situation = new GameSituation(isPlayer, playerScore, rivalScore);
            int startScore = situation.Score;
            if (records != null)
            {
                foreach (var record in records)
                {
                    serialNumber++;
                    var atBat = new AtBat(serialNumber, number, isTop, isPlayer, record, situation);
                    inning.atBats.Add(atBat);
                    // The next at-bat starts from this one's after-situation, which may be the
                    // same object it was given.
                    situation = atBat.afterGameSituation;
                }
            }

            // Example: starting at 2 and ending at 5 with no server value gives 3 runs for the
            // half.
            inning.point = point ?? situation.Score - startScore;
            // Writing the half's end scores back lets the next half start from them.
            playerScore = situation.playerScore;
            rivalScore = situation.rivalScore;
        }

        /// <summary>
        /// 表・裏の得点の合計を、各イニングの再生位置 (Inning.sequence) までで返す。
        /// Item1 が表 (先攻)、Item2 が裏 (後攻)
        /// </summary>
        public Tuple<int, int> GetTotalScore()
        {
            int top = innings.Where(a => a.IsTop).Sum(a => a.PointAtSequence);
            int bottom = innings.Where(a => !a.IsTop).Sum(a => a.PointAtSequence);
            return Tuple.Create(top, bottom);
        }

        /// <summary>
        /// 各イニングで見せる打席と演出を決める。ピックアップは場面の大きい順に MaxPickupCount まで、
        /// それ以外でカットインできるイニングはカットイン、残りはアナウンスのみ。
        /// skipMatchAnimation の時はすべてアナウンスのみ
        /// </summary>
        public void SetAnimationInfo()
        {
            // Cleared so repeated calls do not stack IDs.
            cutinCharacterIdList.Clear();

            // Innings without at-bats keep their previous settings and are never cut-ins or
            // pickups.
            var targets = innings.Where(a => a.atBats.Count > 0).ToList();
            foreach (var inning in targets)
            {
                // SelectAnimationAtBat runs for every target before animationScene and
                // animationAtBat are read below.
                inning.sequence = Inning.Sequence.Start;
                inning.animationType = AnimationType.Announce;
                inning.SelectAnimationAtBat();
            }

            if (skipMatchAnimation)
            {
                return;
            }

            // OrderBy is a stable sort, so equal priorities keep game order. Example: if home runs
            // in the 2nd and 7th, a triple in the 4th and a single in the 1st can all be picked
            // up, the pickups are the 2nd, 7th and 4th.
            var pickups = targets
                .Where(a => a.CanPickup)
                .OrderBy(a => PickupPriority(a.animationScene))
                .Take(MaxPickupCount)
                .ToList();

            foreach (var inning in targets)
            {
                if (pickups.Contains(inning))
                {
                    inning.animationType = AnimationType.Pickup;
                }
                else if (inning.CanCutin)
                {
                    inning.animationType = AnimationType.Cutin;
                }
                else
                {
                    // Announcement-only innings add no ID, so the list has one entry per cut-in or
                    // pickup inning, in inning order.
                    continue;
                }

                var atBat = inning.animationAtBat;
                // The image is always the player's member: the batter when the player attacks, the
                // pitcher when the player defends.
                cutinCharacterIdList.Add(inning.IsPlayerTurn ? atBat.batter.memberId : atBat.pitcher.memberId);
            }
        }

        private static int PickupPriority(AnimationScene scene)
        {
            switch (scene)
            {
                case AnimationScene.HomeRun: return 0;
                case AnimationScene.Triple: return 1;
                case AnimationScene.Double: return 2;
                case AnimationScene.Single: return 3;
                // Every non-hit scene shares the lowest priority.
                default: return 4;
            }
        }

        /// <summary>
        /// 各メンバーの打撃・投球の歴を、攻撃側の打者と守備側の投手に打席の通し番号で登録する
        /// </summary>
        public void CreatePlayerHistory()
        {
            foreach (var inning in innings)
            {
                // The offense is the player's team on the player's turns, and the defense is the
                // other team.
                var offense = inning.IsPlayerTurn ? playerTeam : rivalTeam;
                var defense = inning.IsPlayerTurn ? rivalTeam : playerTeam;
                foreach (var atBat in inning.atBats)
                {
                    var batter = offense.GetMember(atBat.batter.memberId);
                    // When GetMember returns null, the at-bat is not filed for that side.
                    if (batter != null)
                    {
                        // The indexer overwrites instead of throwing, so running this twice leaves
                        // the same histories.
                        batter.battingHistory.history[atBat.serialNumber] = atBat;
                    }
                    var pitcher = defense.GetMember(atBat.pitcher.memberId);
                    if (pitcher != null)
                    {
                        pitcher.pitchingHistory.history[atBat.serialNumber] = atBat;
                    }
                }
            }
        }
    }
}

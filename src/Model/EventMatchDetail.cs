/*
 * Holds the data of an event's match list and of one match's opponent. The opponent detail turns
 * its school and batting order into a match confirmation user through MatchEnemyOrder.
 */
using Minerel.Scene;

namespace Minerel.Model
{
    /// <summary>
    /// イベントの試合 (イベント一覧の各試合)
    /// </summary>
    public class EventMatchMatch
    {
        public uint id;
        public string title;
        public uint requireAct;
        public bool willConsumeAct;
        public bool isPlayed;
        public bool isWon;
        public uint eventMatchWinConditionId;
        public uint currentWinStreak;

        /// <summary>
        /// 初勝利報酬
        /// </summary>
        public MatchReward firstWinReward;
    }

    /// <summary>
    /// イベントの試合の対戦相手
    /// </summary>
    public class EventMatchDetail
    {
        public string schoolName;
        public int schoolSuffix;
        public bool batFirst;
        public int stadiumId;
        public int weather;
        public EnemyOrder order;

        /// <summary>
        /// Builds the opponent from the school name, suffix, batting side and order only; the
        /// stadium and weather are not passed on.
        /// </summary>
        public MatchConfirmationUser GetOpponentMatchConfirmationUser()
        {
            return MatchEnemyOrder.CreateOpponent(schoolName, schoolSuffix, batFirst, order);
        }
    }
}

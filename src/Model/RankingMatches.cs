/*
 * Holds the ranking match opponent candidates. Each RankingMatch builds its confirmation-screen
 * team from its own school fields, batting side and order through MatchEnemyOrder.CreateOpponent.
 */
using System.Collections.Generic;
using Minerel.Scene;

namespace Minerel.Model
{
    /// <summary>
    /// ランキングマッチの対戦相手候補
    /// </summary>
    public class RankingMatches
    {
        public List<RankingMatch> rankingMatches;
    }

    /// <summary>
    /// ランキングマッチの対戦相手
    /// </summary>
    public class RankingMatch
    {
        /// <summary>
        /// 対戦枠 (CinderellaMatch.Slot の値)
        /// </summary>
        public int slot;
        public string schoolName;
        public int schoolSuffix;
        public int captainMasterId;
        public bool batFirst;
        public int stadiumId;
        public int weather;
        public EnemyOrder order;

        public int UpperLimitAwakeningCaptainMasterId
        {
            // Looked up again on every read from the master awakening data, keyed by the captain's
            // master id.
            get { return Manager.Master.Awakening.GetUpperLimitAwakeningCharacterId(captainMasterId); }
        }

        public MatchConfirmationUser GetOpponentMatchConfirmationUser()
        {
            return MatchEnemyOrder.CreateOpponent(schoolName, schoolSuffix, batFirst, order);
        }
    }
}

/*
 * Server data for the Cinderella match opponents; each opponent gives its slot, school, captain,
 * venue, weather and enemy order. GetOpponentMatchConfirmationUser turns an opponent into the
 * MatchConfirmationUser used for match setup, and the captain's fully awakened character ID is
 * looked up in master data on each read.
 */
using System.Collections.Generic;
using Minerel.Scene;

namespace Minerel.Model
{
    /// <summary>
    /// シンデレラマッチの対戦相手一覧。Slot の数だけ並ぶ
    /// </summary>
    public class CinderellaMatches
    {
        public List<CinderellaMatch> cinderellaMatches;
    }

    /// <summary>
    /// シンデレラマッチの対戦相手
    /// </summary>
    public class CinderellaMatch
    {
        /// <summary>
        /// 対戦枠。値は cinderellaMatches の並びと同じ
        /// </summary>
        public enum Slot
        {
            Weak = 0,
            Strong = 1,
            Cinderella = 2,
            Promotion = 3,
        }

        /// <summary>
        /// Holds the Slot value as an int, so it must be cast to compare with the enum.
        /// </summary>
        public int slot;
        public string schoolName;
        public int schoolSuffix;
        public int captainMasterId;
        public bool batFirst;
        public int stadiumId;
        public int weather;
        public int currentWinStreak;
        public bool willConsumeAct;
        public EnemyOrder order;

        /// <summary>
        /// キャプテンの最終覚醒後のキャラクターID
        /// </summary>
        public int UpperLimitAwakeningCaptainMasterId
        {
            get { return Manager.Master.Awakening.GetUpperLimitAwakeningCharacterId(captainMasterId); }
        }

        public MatchConfirmationUser GetOpponentMatchConfirmationUser()
        {
            return MatchEnemyOrder.CreateOpponent(schoolName, schoolSuffix, batFirst, order);
        }
    }
}

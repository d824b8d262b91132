/*
 * Holds the starting data for a card game: story id, decks, shop lineup and the encounters with
 * partners and episodes.
 */
using System.Collections.Generic;
using Minerel.Model;

namespace Minerel.SuccessCardGame
{
    /// <summary>
    /// カードゲーム開始時のデータ
    /// </summary>
    public class SuccessCardInitialData
    {
        /// <summary>
        /// storyId is a plain field with no default set here.
        /// </summary>
        public int storyId;

        /// <summary>
        /// 最初の山札
        /// </summary>
        public List<SuccessPlanningCard> OriginalDeckList = new List<SuccessPlanningCard>();

        /// <summary>
        /// ショップの品揃え
        /// </summary>
        public List<SuccessPlanningCard> ShopLineup = new List<SuccessPlanningCard>();

        /// <summary>
        /// 特訓用の山札
        /// </summary>
        public List<SuccessPlanningCard> SpecialDeckList = new List<SuccessPlanningCard>();

        /// <summary>
        /// The lists start empty, so they are not null unless replaced.
        /// </summary>
        public List<PartnerCharacterEncounter> PartnerCharacterEncounters = new List<PartnerCharacterEncounter>();

        public List<EpisodeEncounter> EpisodeEncounters = new List<EpisodeEncounter>();
    }
}

using System.Collections.Generic;

namespace Minerel.Model
{
    /// <summary>
    /// A gacha's lineup from /gachas/{id}/lineup: the rate of each rarity by its name ("ssr", "sr",
    /// "r") and the characters of each rarity.
    /// </summary>
    public class GachaLineup
    {
        public Dictionary<string, float> rarities;
        public List<GachaCharacterProbability> ssRareCharacters;
        public List<GachaCharacterProbability> sRareCharacters;
        public List<GachaCharacterProbability> rareCharacters;

        /// <summary>
        /// The lineup of the fixed slot, or null when the gacha has none.
        /// </summary>
        public GachaLineup fixCharacters;
    }
}

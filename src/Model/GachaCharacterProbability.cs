/*
 * Data holder that fills GachaLineup's per-rarity character lists.
 */
namespace Minerel.Model
{
    /// <summary>
    /// ガチャのラインナップの一人: キャラクターIDと排出確率(%).
    /// </summary>
    public class GachaCharacterProbability
    {
        public int characterId;
        public float probability;
    }
}

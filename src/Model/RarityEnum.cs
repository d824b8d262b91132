namespace Minerel.Model
{
    /// <summary>
    /// Character rarity. The values are the ordinals that slot counts and image indexes add, and
    /// each name has its own value, since the list filter keys on them.
    /// </summary>
    public enum RarityEnum
    {
        N,
        R,
        SR,
        SSR,
        Ultimate_I,
    }
}

namespace Minerel.Scene.Gift
{
    /// <summary>
    /// The tabs of the unreceived gift list. A tab's name is matched against the giftable type
    /// strings, so "Character" also names the character gifts.
    /// </summary>
    public enum TabMode
    {
        All,
        Character,
        Item,
        Star,
    }
}

namespace Minerel.Model
{
    /// <summary>
    /// The part before "::" in a giftable type; a name not listed parses as Unknown.
    /// </summary>
    public enum GiftableType
    {
        Unknown,
        Character,
        Item,
        PointResource,
    }
}

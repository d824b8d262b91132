namespace Minerel.Model
{
    /// <summary>
    /// The part after "PointResource::" in a giftable type.
    /// </summary>
    public enum PointResourceType
    {
        Unknown,
        Star,
        StarPiece,
        ClubBudget,
        PocketMoney,
        Yell,
        SoulStoneSmall,
        SoulStoneMedium,
        SoulStoneLarge,
    }
}

namespace Minerel.Model
{
    /// <summary>
    /// The part after "Item::" in a giftable type. The values run from 0 without gaps, as the
    /// match reward list casts positions back to this type.
    /// </summary>
    public enum ItemType
    {
        Unknown,
        SuccessItem,
        AwakeningMaterial,
        GachaTicket,
        RecoverItem,
        PickupTicket,
        PresentItem,
    }
}

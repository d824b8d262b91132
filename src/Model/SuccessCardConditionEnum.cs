namespace Minerel.Model
{
    /// <summary>
    /// サクセス企画カードの発動条件
    /// </summary>
    public enum SuccessCardConditionEnum
    {
        BatchLowerCount,
        BatchPlayGroup,
        BatchUpperCount,
        PartnerCountLowerLimit,
        PartnerCountUpperLimit,
        PartnerGroupExist,
        DeckCountLowerLimit,
        DeckCountUpperLimit,
        RemainTurnLowerLimit,
        RemainTurnUpperLimit,
    }
}

/*
 * Names the checks a success card makes: batch, partner and deck counts, remaining turns, and
 * group presence.
 */
namespace Minerel.Model
{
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

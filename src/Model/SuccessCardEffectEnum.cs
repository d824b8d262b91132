/*
 * Names what a success card can do: gain points or bonds evidence by type, raise points or
 * intimacy, shuffle, discard, or act by group.
 */
namespace Minerel.Model
{
    public enum SuccessCardEffectEnum
    {
        GetPointPower,
        GetPointTechnique,
        GetPointSpeed,
        GetBondsEvidencePower,
        GetBondsEvidenceTechnique,
        GetBondsEvidenceSpeed,
        PointUp,
        IntimacyUp,
        Shuffle,
        Discard,
        NoTurnElapsed,
        WildGroup,
        IntimacyDuplationByGroup,
        DetainPartnerOneTurnByGroup,
        DetainPartnerTwoTurnsByGroup,
    }
}

namespace Minerel.Model
{
    /// <summary>
    /// サクセス企画カードの効果
    /// </summary>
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

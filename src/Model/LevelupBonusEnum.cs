namespace Minerel.Model
{
    /// <summary>
    /// What a level-up material adds besides its plain exp.
    /// </summary>
    public enum LevelupBonusEnum
    {
        Exp,
        Excess,
        Ability,
    }
}

/*
 * Lists the character values a team skill condition can test, from single stats to combined ones,
 * school year, rarity and element.
 */
namespace Minerel.Model
{
    /// <summary>
    /// The character value a team skill condition compares (its conditionValue1 and 3).
    /// </summary>
    public enum SkillAttributeTypeEnum
    {
        /// <summary>
        /// Values start at 1, so 0 matches no member; the rest count up by one, ending with Element
        /// at 28.
        /// </summary>
        Meet = 1,
        Power,
        Running,
        Defence,
        Speed,
        Control,
        Stamina,
        Throwing,
        BaseStealing,
        BaseRunning,
        LeaderShip,
        Resiliency,
        Stretch,
        Sharpness,
        Quick,
        WillPower,
        Durability,
        Lucky,
        Intelligence,
        Rarity,
        DominantArmBatting,
        DominantArmThrowing,
        RunningAndDefence,
        RunningAndMeet,
        SchoolYear,
        SchoolYearAndClass,
        SkillGrade,
        Element,
    }
}

/*
 * Gives screens a read-only view of a special-practice partner. SpecialPractice implements it, and
 * its Copy hands out a snapshot of this type. Its values fall into three groups: fixed details,
 * intimacy, and the per-level targets for the special practice.
 */
using Minerel.Model;

namespace Minerel.SuccessCardGame
{
    /// <summary>
    /// 画面から見た特訓相手
    /// </summary>
    public interface ISpecialPractice
    {
        PartnerCharacterEncounter Model { get; }
        /// <summary>
        /// Level starts at 1 in SpecialPractice, and the name, title, image and targets all follow
        /// it.
        /// </summary>
        int Level { get; }
        int CardGroup { get; }
        string Name { get; }
        string Title { get; }
        string Discription { get; }
        int ImageId { get; }
        int WinEpisodeId { get; }

        /// <summary>
        /// 特訓相手として残るターン数
        /// </summary>
        int RemainingTurnCount { get; }
        int Intimacy { get; }
        /// <summary>
        /// This is the intimacy needed at the current level to start the special practice.
        /// </summary>
        int RequireIntimacy { get; }
        bool IntimacyMax { get; }
        /// <summary>
        /// 全レベルの特訓を達成した
        /// </summary>
        bool AllClear { get; }

        /// <summary>
        /// 特訓の残りターン数(現在のターンを除く)
        /// </summary>
        int SpecialTurnCount { get; }
        /// <summary>
        /// These are the points collected so far in the current special practice, each capped at
        /// its Require value.
        /// </summary>
        int PowerClearCount { get; }
        int SpeedClearCount { get; }
        int TechniqueClearCount { get; }
        /// <summary>
        /// These are the targets for the current level; the practice is cleared when every count
        /// reaches its target.
        /// </summary>
        int RequirePowerPoint { get; }
        int RequireSpeedPoint { get; }
        int RequireTechniquePoint { get; }
    }
}

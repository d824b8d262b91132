/*
 * Exposes running totals for power, speed and technique, which SuccessCardScore can be built from.
 */
namespace Minerel.SuccessCardGame
{
    /// <summary> 累計の回数スコア </summary>
    public interface ITotalScore
    {
        int TotalPower { get; }
        int TotalSpeed { get; }
        int TotalTechnique { get; }
    }
}

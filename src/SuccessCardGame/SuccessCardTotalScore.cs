/*
 * Keeps running totals of power, speed and technique, and AddScore is the only member that changes
 * them, adding a scaled card score to all three at once.
 */
using System;

namespace Minerel.SuccessCardGame
{
    /// <summary>
    /// 育成中に貯めた回数スコア(力・速度・技術)
    /// </summary>
    public class SuccessCardTotalScore : ITotalScore
    {
        public int TotalPower { get; private set; }
        public int TotalSpeed { get; private set; }
        public int TotalTechnique { get; private set; }

        /// <summary>
        /// 倍率をかけたスコアを加算する。合計は0を下回らない
        /// </summary>
        public void AddScore(SuccessCardScore score, float diameter)
        {
            var add = score * diameter;
            // Each stat is clamped after its own sum, and the shortfall is not carried over: a
            // total of 5 plus −8 gives 0, and a later +3 gives 3.
            TotalPower = Math.Max(TotalPower + add.Power, 0);
            TotalSpeed = Math.Max(TotalSpeed + add.Speed, 0);
            TotalTechnique = Math.Max(TotalTechnique + add.Technique, 0);
        }
    }
}

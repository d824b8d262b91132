/*
 * Holds six ability point values mapped to JSON names, with copying, an emptiness check and
 * element-wise arithmetic. Each operator returns a new object and leaves its operands unchanged.
 */
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

namespace Minerel.Model
{
    public class SuccessPoints
    {
        [JsonName("powerPoint")]
        public int Power;
        [JsonName("speedPoint")]
        public int Speed;
        [JsonName("techniquePoint")]
        public int Technique;
        [JsonName("breakingBallPoint")]
        public int BreakingBall;
        [JsonName("mentalPoint")]
        public int Mental;
        [JsonName("sensePoint")]
        public int Sense;

        public SuccessPoints() { }
        /// <summary>
        /// Copies the values rather than the reference, so the new object is independent of origin;
        /// a null origin throws.
        /// </summary>
        public SuccessPoints(SuccessPoints origin) { Set(origin); }

        public void Set(SuccessPoints origin)
        {
            this.Power = origin.Power;
            this.Speed = origin.Speed;
            this.Technique = origin.Technique;
            this.BreakingBall = origin.BreakingBall;
            this.Mental = origin.Mental;
            this.Sense = origin.Sense;
        }

        public bool IsEmpty()
        {
            // Empty means all six values are zero, so negative values left by subtraction count as
            // non-empty.
            return Power == 0 && Speed == 0 && Technique == 0 && BreakingBall == 0 && Mental == 0 && Sense == 0;
        }

        /// <summary>
        /// Either operand being null throws on the first field access.
        /// </summary>
        public static SuccessPoints operator +(SuccessPoints a, SuccessPoints b)
        {
            SuccessPoints c = new SuccessPoints();
            c.Power = a.Power + b.Power;
            c.Speed = a.Speed + b.Speed;
            c.Technique = a.Technique + b.Technique;
            c.BreakingBall = a.BreakingBall + b.BreakingBall;
            c.Mental = a.Mental + b.Mental;
            c.Sense = a.Sense + b.Sense;

            return c;
        }

        /// <summary>
        /// Results may go negative, since nothing clamps them.
        /// </summary>
        public static SuccessPoints operator -(SuccessPoints a, SuccessPoints b)
        {
            SuccessPoints c = new SuccessPoints();
            c.Power = a.Power - b.Power;
            c.Speed = a.Speed - b.Speed;
            c.Technique = a.Technique - b.Technique;
            c.BreakingBall = a.BreakingBall - b.BreakingBall;
            c.Mental = a.Mental - b.Mental;
            c.Sense = a.Sense - b.Sense;

            return c;
        }

        public static SuccessPoints operator *(SuccessPoints a, float b)
        {
            SuccessPoints c = new SuccessPoints();
            // Each product is floored, so negative values round down: 5 * 0.5 gives 2, and -5 *
            // 0.5 gives -3.
            c.Power = Mathf.FloorToInt(a.Power * b);
            c.Speed = Mathf.FloorToInt(a.Speed * b);
            c.Technique = Mathf.FloorToInt(a.Technique * b);
            c.BreakingBall = Mathf.FloorToInt(a.BreakingBall * b);
            c.Mental = Mathf.FloorToInt(a.Mental * b);
            c.Sense = Mathf.FloorToInt(a.Sense * b);

            return c;
        }
    }
}

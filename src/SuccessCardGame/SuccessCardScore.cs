/*
 * Holds a power, speed and technique score as a value type. Equality, sufficiency and arithmetic
 * work component by component, while the ordering operators compare only the totals. Scaling
 * rounds each component separately.
 */
using UnityEngine;

namespace Minerel.SuccessCardGame
{
    /// <summary> カードゲームの得点(力・速度・技術) </summary>
    public struct SuccessCardScore
    {
        /// <summary>
        /// This is the default value with all components at 0, and it is Empty.
        /// </summary>
        public static readonly SuccessCardScore Zero = new SuccessCardScore();

        public SuccessCardScore(int power, int speed, int technique) : this()
        {
            Power = power;
            Speed = speed;
            Technique = technique;
        }

        /// <summary>
        /// Builds a score from a running total, taking its power, speed and technique in that
        /// order.
        /// </summary>
        public SuccessCardScore(ITotalScore score) : this(score.TotalPower, score.TotalSpeed, score.TotalTechnique)
        {
        }

        public int Power { get; set; }

        public int Speed { get; set; }

        public int Technique { get; set; }

        /// <summary>
        /// (3, 2, 1) has a total of 6.
        /// </summary>
        public int Total { get { return Power + Speed + Technique; } }

        public bool Empty
        {
            get { return Power == 0 && Speed == 0 && Technique == 0; }
        }

        /// <summary>
        /// This is true when any component is non-zero, negative included.
        /// </summary>
        public bool Exists()
        {
            return !Empty;
        }

        /// <summary>
        /// 3つの値がそれぞれ引数の値以上か
        /// </summary>
        public bool IsEnoughOf(SuccessCardScore other)
        {
            // (5, 0, 0) beats (1, 1, 1) by total, since 5 > 3, yet is not enough of it, because
            // speed and technique fall short.
            return Power >= other.Power && Speed >= other.Speed && Technique >= other.Technique;
        }

        public static SuccessCardScore operator +(SuccessCardScore x, SuccessCardScore y)
        {
            return new SuccessCardScore(x.Power + y.Power, x.Speed + y.Speed, x.Technique + y.Technique);
        }

        public static SuccessCardScore operator -(SuccessCardScore x, SuccessCardScore y)
        {
            return new SuccessCardScore(x.Power - y.Power, x.Speed - y.Speed, x.Technique - y.Technique);
        }

        /// <summary>
        /// 倍率をかけて四捨五入する
        /// </summary>
        public static SuccessCardScore operator *(SuccessCardScore x, float diameter)
        {
            // RoundToInt rounds each component separately, and a value ending in .5 goes to the
            // even integer, e.g. 2.5 becomes 2 and 3.5 becomes 4.
            return new SuccessCardScore(Mathf.RoundToInt(x.Power * diameter), Mathf.RoundToInt(x.Speed * diameter), Mathf.RoundToInt(x.Technique * diameter));
        }

        /// <summary>
        /// 大小は合計値で比べる
        /// </summary>
        public static bool operator <(SuccessCardScore x, SuccessCardScore y)
        {
            // Because only totals are compared, (1, 0, 0) and (0, 1, 0) are neither less than,
            // greater than, nor equal to each other.
            return x.Total < y.Total;
        }

        public static bool operator >(SuccessCardScore x, SuccessCardScore y)
        {
            return x.Total > y.Total;
        }

        public static bool operator ==(SuccessCardScore x, SuccessCardScore y)
        {
            // Equality compares every component, not the totals.
            return x.Power == y.Power && x.Speed == y.Speed && x.Technique == y.Technique;
        }

        public static bool operator !=(SuccessCardScore x, SuccessCardScore y)
        {
            return !(x == y);
        }

        public override bool Equals(object obj)
        {
            return obj is SuccessCardScore && this == (SuccessCardScore)obj;
        }

        public override int GetHashCode()
        {
            // Mixes the components with 397, consistent with ==; overflow wraps in the default
            // unchecked context.
            return (Power * 397 ^ Speed) * 397 ^ Technique;
        }
    }
}

/*
 * Holds three bond-evidence values as a value type, with component-wise arithmetic, equality and
 * sufficiency checks.
 */
namespace Minerel.SuccessCardGame
{
    /// <summary> 絆エビデンス(力・速度・技術) </summary>
    public struct SuccessBondsEvidence
    {
        /// <summary>
        /// This is the default value, with all three components at 0.
        /// </summary>
        public static readonly SuccessBondsEvidence Zero = new SuccessBondsEvidence();

        /// <summary>
        /// Chaining to this() initializes the auto-property backing fields, which a struct
        /// constructor needs before it can assign the properties.
        /// </summary>
        public SuccessBondsEvidence(int power, int speed, int technique) : this()
        {
            Power = power;
            Speed = speed;
            Technique = technique;
        }

        public int Power { get; set; }

        public int Speed { get; set; }

        public int Technique { get; set; }

        public bool Exists()
        {
            // This is true when any one component is non-zero, including a negative one.
            return Power != 0 || Speed != 0 || Technique != 0;
        }

        /// <summary>
        /// 3つの値がそれぞれ引数の値以上か
        /// </summary>
        public bool IsEnoughOf(SuccessBondsEvidence other)
        {
            // (5, 0, 3) is not enough of (4, 1, 0), because speed falls short even though the
            // total is higher.
            return Power >= other.Power && Speed >= other.Speed && Technique >= other.Technique;
        }

        public static SuccessBondsEvidence operator +(SuccessBondsEvidence x, SuccessBondsEvidence y)
        {
            return new SuccessBondsEvidence(x.Power + y.Power, x.Speed + y.Speed, x.Technique + y.Technique);
        }

        public static SuccessBondsEvidence operator -(SuccessBondsEvidence x, SuccessBondsEvidence y)
        {
            // Components can go negative; nothing clamps them.
            return new SuccessBondsEvidence(x.Power - y.Power, x.Speed - y.Speed, x.Technique - y.Technique);
        }

        public static bool operator ==(SuccessBondsEvidence x, SuccessBondsEvidence y)
        {
            return x.Power == y.Power && x.Speed == y.Speed && x.Technique == y.Technique;
        }

        public static bool operator !=(SuccessBondsEvidence x, SuccessBondsEvidence y)
        {
            return !(x == y);
        }

        public override bool Equals(object obj)
        {
            // Only a boxed SuccessBondsEvidence can compare equal; any other type, or null, gives
            // false.
            return obj is SuccessBondsEvidence && this == (SuccessBondsEvidence)obj;
        }

        public override int GetHashCode()
        {
            // Mixes the components with 397 so that equal values share a hash; overflow wraps in
            // the default unchecked context.
            return (Power * 397 ^ Speed) * 397 ^ Technique;
        }
    }
}

/*
 * Character ability ranks. Potential holds twelve PotentialRank values, eight checked as fielder
 * abilities and four more as pitcher abilities, and converts them to and from a flat JSON object
 * of ints through its own ReadJson and WriteJson. PotentialRank is a value struct over RankEnum
 * whose value is clamped to 0..7 whenever it is set from an int. Its arithmetic, comparison and
 * equality are all defined on that int, and Potential's comparison and max checks build on those
 * operators and on IsMax.
 */
using System;
using Pathfinding.Serialization.JsonFx;
using Minerel.GUI;
using UnityEngine;

namespace Minerel.Model
{
    /// <summary>
    /// 能力.
    /// </summary>
    public class Potential : IJsonSerializable
    {
        /// <summary>
        /// 根性.
        /// </summary>
        public PotentialRank Willpower;

        /// <summary>
        /// 体力.
        /// </summary>
        public PotentialRank Durability;

        /// <summary>
        /// 運.
        /// </summary>
        public PotentialRank Lucky;

        /// <summary>
        /// 頭脳.
        /// </summary>
        public PotentialRank Intelligence;

        /// <summary>
        /// 送球.
        /// </summary>
        public PotentialRank Throwing;

        /// <summary>
        /// 走力.
        /// </summary>
        public PotentialRank BaseRunning;

        /// <summary>
        /// 盗塁.
        /// </summary>
        public PotentialRank BaseStealing;

        /// <summary>
        /// 指揮.
        /// </summary>
        public PotentialRank Leadership;

        /// <summary>
        /// 回復.
        /// </summary>
        public PotentialRank Resiliency;

        /// <summary>
        /// スタミナ.
        /// </summary>
        public PotentialRank Stretch;

        /// <summary>
        /// 切れ.
        /// </summary>
        public PotentialRank Sharpness;

        /// <summary>
        /// 速さ.
        /// </summary>
        public PotentialRank Quick;

        /// <summary>
        /// オリジナルからコピーする.
        /// </summary>
        public Potential(Potential origin)
        {
            // PotentialRank is a struct, so each assignment copies the rank, and later changes to
            // this object leave origin untouched.
            Willpower = origin.Willpower;
            Durability = origin.Durability;
            Lucky = origin.Lucky;
            Intelligence = origin.Intelligence;

            Throwing = origin.Throwing;
            BaseRunning = origin.BaseRunning;
            BaseStealing = origin.BaseStealing;
            Leadership = origin.Leadership;

            Resiliency = origin.Resiliency;
            Stretch = origin.Stretch;
            Sharpness = origin.Sharpness;
            Quick = origin.Quick;
        }
		/// <summary>
		/// Every rank starts as default(PotentialRank), an underlying rank of 0.
		/// </summary>
		public Potential() {}

        public void ReadJson(JsonReader reader)
        {
            // Reads the whole object into JsonFormat first; if that yields null, the ranks are
            // left as they were.
            var format = reader.Read(typeof(JsonFormat), false) as JsonFormat;
            if (format == null)
                return;
            // Each setter clamps through IntToRank, so a stored 9 becomes 7 and -1 becomes 0.
            Willpower.Value     = format.willpower;
            Durability.Value    = format.durability;
            Lucky.Value         = format.lucky;
            Intelligence.Value  = format.intelligence;

            Throwing.Value      = format.throwing;
            BaseRunning.Value   = format.baseRunning;
            BaseStealing.Value  = format.baseStealing;
            Leadership.Value    = format.leadership;

            Resiliency.Value    = format.resiliency;
            Stretch.Value       = format.stretch;
            Sharpness.Value     = format.sharpness;
            Quick.Value         = format.quick;
        }
        public void WriteJson(JsonWriter writer)
        {
            // Writes the ranks back as plain ints under the JsonFormat field names, the same keys
            // ReadJson expects.
            var format = new JsonFormat();
            format.willpower     = Willpower.Value;
            format.durability    = Durability.Value;
            format.lucky         = Lucky.Value;
            format.intelligence  = Intelligence.Value;

            format.throwing      = Throwing.Value;
            format.baseRunning   = BaseRunning.Value;
            format.baseStealing  = BaseStealing.Value;
            format.leadership    = Leadership.Value;

            format.resiliency    = Resiliency.Value;
            format.stretch       = Stretch.Value;
            format.sharpness     = Sharpness.Value;
            format.quick         = Quick.Value;

            writer.Write(format);
        }

        /// <summary>
        /// 上げることができるか.
        /// </summary>
        public bool ContainsLevelup(Potential other, bool isPitcher = false)
        {
            // True if other is higher in any of the eight fielder abilities or, when isPitcher is
            // set, in any of the four pitcher abilities; equal or lower everywhere gives false.
            return (Willpower < other.Willpower ||
                    Durability < other.Durability ||
                    Lucky < other.Lucky ||
                    Intelligence < other.Intelligence ||
                    Throwing < other.Throwing ||
                    BaseRunning < other.BaseRunning ||
                    BaseStealing < other.BaseStealing ||
                    Leadership < other.Leadership ||
                    (isPitcher && (Resiliency < other.Resiliency ||
                    Stretch < other.Stretch ||
                    Sharpness < other.Sharpness ||
                    Quick < other.Quick)));
        }

        /// <summary>
        /// 野手の能力が全部MAXなら、true
        /// </summary>
        public bool IsFielderMax()
        {
            // Covers the same eight fielder abilities as ContainsLevelup, while IsPitcherMax
            // checks the other four.
            return
                Willpower.IsMax() &&
                Durability.IsMax() &&
                Lucky.IsMax() &&
                Intelligence.IsMax() &&
                Throwing.IsMax() &&
                BaseRunning.IsMax() &&
                BaseStealing.IsMax() &&
                Leadership.IsMax();
        }

        /// <summary>
        /// 投手の能力が全部MAXなら true
        /// </summary>
        public bool IsPitcherMax()
        {
            // Checks only the four pitcher abilities, so a character with every ability at S
            // satisfies IsFielderMax() && IsPitcherMax().
            return
                Stretch.IsMax() &&
                Sharpness.IsMax() &&
                Quick.IsMax() &&
                Resiliency.IsMax();
        }

        /// <summary>
        /// Wire shape for the JSON: one int per ability, with lower-camel names that serve as the
        /// keys.
        /// </summary>
        private class JsonFormat
        {
            public int willpower;
            public int durability;
            public int lucky;
            public int intelligence;

            public int throwing;
            public int baseRunning;
            public int baseStealing;
            public int leadership;

            public int resiliency;
            public int stretch;
            public int sharpness;
            public int quick;
        }
    }

    public struct PotentialRank
    {
        /// <summary>
        /// The only stored state; all comparisons go through its int value.
        /// </summary>
        RankEnum rank;

        public PotentialRank(PotentialRank origin)
        {
            this.rank = origin.rank;
        }

        /// <summary>
        /// Builds from an int by clamping, so new PotentialRank(12) holds the same rank as new
        /// PotentialRank(7).
        /// </summary>
        public PotentialRank(int value)
        {
            this.rank = IntToRank(value);
        }

        /// <summary>
        /// Named constants, one per RankEnum member shown here; IsMax compares against S.
        /// </summary>
        public static readonly PotentialRank G = new PotentialRank { rank = RankEnum.G };
        public static readonly PotentialRank F = new PotentialRank { rank = RankEnum.F };
        public static readonly PotentialRank E = new PotentialRank { rank = RankEnum.E };
        public static readonly PotentialRank D = new PotentialRank { rank = RankEnum.D };
        public static readonly PotentialRank C = new PotentialRank { rank = RankEnum.C };
        public static readonly PotentialRank B = new PotentialRank { rank = RankEnum.B };
        public static readonly PotentialRank A = new PotentialRank { rank = RankEnum.A };
        public static readonly PotentialRank S = new PotentialRank { rank = RankEnum.S };

        public int Value
        {
            get { return (int)rank; }
            // The setter clamps just like the int constructor, so Value reads back in 0..7 after a
            // set.
            set { rank = IntToRank(value); }
        }

        public Sprite GetSprite()
        {
            // The icon comes from RankIcon, keyed by the int value.
            return RankIcon.GetSprite(this.Value);
        }

        #region 継承メソッド

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // as PotentialRank? yields a value only for a boxed PotentialRank, so any other object
            // type returns false. Two ranks are equal when their int values match.
            var rank = obj as PotentialRank?;
            if (rank == null || !rank.HasValue)
                return false;
            return rank.Value.Value == this.Value;
        }

        public override int GetHashCode()
        {
            // Returns the int value, so ranks equal under Equals and == hash alike.
            return Value;
        }

        public override string ToString()
        {
            return rank.ToString();
        }

        #endregion 継承メソッド

        /// <summary>
        /// MAXか.
        /// </summary>
        public bool IsMax()
        {
            // S counts as the top rank, and IsFielderMax and IsPitcherMax build on this.
            return rank == PotentialRank.S.rank;
        }

        public static PotentialRank Parse(string rankString)
        {
            // Parses a member name such as "A" through Enum.Parse without clamping; a name that is
            // not a RankEnum member makes Enum.Parse throw.
            return new PotentialRank { rank = (RankEnum)System.Enum.Parse(typeof(RankEnum), rankString) };
        }

        static RankEnum IntToRank(int value)
        {
            // Clamps into 0..7 before the cast, so no out-of-range int reaches RankEnum through
            // this path.
            return (RankEnum)Mathf.Clamp(value, 0, 7);
        }

        #region operator

        public static PotentialRank operator +(PotentialRank a, int b)
        {
            // Arithmetic saturates through the clamp: a rank of value 6 plus 3 gives 9, which is
            // stored as 7, and minus works the same way toward 0.
            return new PotentialRank(a.Value + b);
        }

        public static PotentialRank operator -(PotentialRank a, int b)
        {
            return new PotentialRank(a.Value - b);
        }

        public static bool operator ==(PotentialRank a, PotentialRank b)
        {
            return a.Value == b.Value;
        }

        public static bool operator !=(PotentialRank a, PotentialRank b)
        {
            return !(a.Value == b.Value);
        }

        /// <summary>
        /// Only ==, !=, &lt; and &gt; are defined; there are no &lt;= or &gt;= operators, so code
        /// that needs them combines these.
        /// </summary>
        public static bool operator <(PotentialRank a, PotentialRank b)
        {
            return a.Value < b.Value;
        }

        public static bool operator >(PotentialRank a, PotentialRank b)
        {
            return a.Value > b.Value;
        }

        #endregion operator
    }
}

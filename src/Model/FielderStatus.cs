/*
 * Holds a fielder's four statuses and a suitability grade for each of the eight fielding
 * positions. The grades can be read by field or by Position.Index. The group checks count a group
 * as suited only when one of its positions has a double-circle grade.
 */
namespace Minerel.Model
{
	public class FielderStatus
	{
		public int meet;
		public int power;
		public int agility;
		public int defence;
		public FielderSuitability suitability;

		/// <summary>
		/// Starts with an empty suitability so callers can index it without a null check; every
		/// grade reads 0 until it is set.
		/// </summary>
		public FielderStatus()
		{
			suitability = new FielderSuitability();
		}
	}
	public class FielderSuitability
	{
		public int catcher { get; set; }
		public int first { get; set; }
		public int second { get; set; }
		public int shortstop { get; set; }
		public int third { get; set; }
		public int left { get; set; }
		public int center { get; set; }
		public int right { get; set; }

		/// <summary>
		/// Fielding positions only; any other index reads as 0 and ignores writes.
		/// </summary>
		public int this[Position.Index index]
		{
			get
			{
				switch (index)
				{
					case Position.Index.Catcher:
						return catcher;
					case Position.Index.First:
						return first;
					case Position.Index.Second:
						return second;
					case Position.Index.ShortStop:
						return shortstop;
					case Position.Index.Third:
						return third;
					case Position.Index.Left:
						return left;
					case Position.Index.Center:
						return center;
					case Position.Index.Right:
						return right;
					default:
						return 0;
				}
			}
			set
			{
				switch (index)
				{
					case Position.Index.Catcher:
						catcher = value;
						break;
					case Position.Index.First:
						first = value;
						break;
					case Position.Index.Second:
						second = value;
						break;
					case Position.Index.ShortStop:
						shortstop = value;
						break;
					case Position.Index.Third:
						third = value;
						break;
					case Position.Index.Left:
						left = value;
						break;
					case Position.Index.Center:
						center = value;
						break;
					case Position.Index.Right:
						right = value;
						break;
				}
			}
		}

		/// <summary>
		/// A group counts as suited when one of its positions is a double circle.
		/// </summary>
		public bool IsCatcherSuitability()
		{
			// The catcher group has a single position, so its grade alone decides.
			return IsSuited(catcher);
		}

		public bool IsInfielderSuitability()
		{
			// For example, a double circle only at second makes this true even when first,
			// shortstop and third are low.
			return IsSuited(first) || IsSuited(second) || IsSuited(shortstop) || IsSuited(third);
		}

		public bool IsOutfielderSuitability()
		{
			return IsSuited(left) || IsSuited(center) || IsSuited(right);
		}

		private static bool IsSuited(int suitability)
		{
			// Compares the stored int as a PositionSuitabilityEnum; every grade other than
			// DoubleCircle counts as not suited.
			return (PositionSuitabilityEnum)suitability == PositionSuitabilityEnum.DoubleCircle;
		}
	}
}

/*
 * Holds a pitcher's three numeric stats plus a per-role suitability table. Operators combine stats
 * field by field, and each returns a new status whose suitability is freshly created with all
 * zeros.
 */
using UnityEngine;

namespace Minerel.Model
{
	public class PitcherStatus
	{
		public int ballSpeed;
		public int accuracy;
		public int stamina;
		public PitcherSuitability suitability;

		public static readonly int lowSpeedCoefficient = 85;
		public static readonly int speedCoefficient = 65;

		public PitcherStatus()
		{
			suitability = new PitcherSuitability();
		}

		/// <summary>
		/// Sums ballSpeed, accuracy and stamina only. The inputs' suitability values are not
		/// carried into the result.
		/// </summary>
		public static PitcherStatus operator +(PitcherStatus status1, PitcherStatus status2)
		{
			var status = new PitcherStatus();
			status.ballSpeed = status1.ballSpeed + status2.ballSpeed;
			status.accuracy = status1.accuracy + status2.accuracy;
			status.stamina = status1.stamina + status2.stamina;
			return status;
		}

		/// <summary>
		/// Integer division truncates, so a ballSpeed of 145 / 2 gives 72. A value of 0 throws
		/// DivideByZeroException.
		/// </summary>
		public static PitcherStatus operator /(PitcherStatus status1, int value)
		{
			var status = new PitcherStatus();
			status.ballSpeed = status1.ballSpeed / value;
			status.accuracy = status1.accuracy / value;
			status.stamina = status1.stamina / value;
			return status;
		}

		public static PitcherStatus operator *(PitcherStatus status1, PitcherStatus status2)
		{
			var status = new PitcherStatus();
			status.ballSpeed = status1.ballSpeed * status2.ballSpeed;
			status.accuracy = status1.accuracy * status2.accuracy;
			status.stamina = status1.stamina * status2.stamina;
			return status;
		}
	}
	public class PitcherSuitability
	{
		public int starter { get; set; }
		public int relief { get; set; }
		public int stopper { get; set; }

		/// <summary>
		/// Reads and writes map each PitcherTurn to its own field. Other values read as 0, and
		/// writes to them are ignored.
		/// </summary>
		public int this[Position.PitcherTurn pitcherTurn]
		{
			get
			{
				switch (pitcherTurn)
				{
					case Position.PitcherTurn.Starter:
						return starter;
					case Position.PitcherTurn.Relief:
						return relief;
					case Position.PitcherTurn.Stopper:
						return stopper;
					default:
						return 0;
				}
			}
			set
			{
				switch (pitcherTurn)
				{
					case Position.PitcherTurn.Starter:
						starter = value;
						break;
					case Position.PitcherTurn.Relief:
						relief = value;
						break;
					case Position.PitcherTurn.Stopper:
						stopper = value;
						break;
				}
			}
		}

		/// <summary>
		/// Maps position slots onto the same three fields: Starting to starter, Receiver to relief,
		/// and Closer to stopper. Any other slot gives 0.
		/// </summary>
		public int GetSuitabilityByPositionIndex(Position.Index index)
		{
			switch (index)
			{
				case Position.Index.Starting:
					return starter;
				case Position.Index.Receiver:
					return relief;
				case Position.Index.Closer:
					return stopper;
				default:
					return 0;
			}
		}
	}
}

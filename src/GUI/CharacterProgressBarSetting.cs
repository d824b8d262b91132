using System;
using Minerel.Manager;
using UnityEngine;

namespace Minerel.GUI
{
	
	public class CharacterProgressBarSetting : ScriptableObject
	{
		[Serializable]
		public class CharacterProgressBarSprite
		{
			[Range(0f, 100f)]
			public int percent;

			public Sprite sprite;
		}

		private static CharacterProgressBarSetting instance;

		public System.Collections.Generic.List<CharacterProgressBarSprite> sprites;

		public int statusMaxGauge;

		public int ballSpeedMaxGauge;

		public int ballSpeedBias;

		public int statusPercentMax;

		public static CharacterProgressBarSetting I
		{
			get
			{
				if (instance == null)
				{
					instance = ResourceManager.I.LoadObject<CharacterProgressBarSetting>("UI/CharacterProgressBarSetting");
				}
				return instance;
			}
		}

		public CharacterProgressBarSprite GetSprite(int value)
		{
			// The value is scaled against statusPercentMax without division. For example, with
			// statusPercentMax 200 and value 120 (60%), entries with percent up to 60 match.
			// FindLast returns the last match in list order, or null if none match.
			return sprites.FindLast((CharacterProgressBarSprite a) => a.percent * statusPercentMax <= value * 100);
		}

		public CharacterProgressBarSprite GetBallSpeedSprite(int value)
		{
			// Same matching, but the full scale is ballSpeedMaxGauge minus ballSpeedBias. For
			// example, 150 − 50 = 100, so value 40 matches entries with percent up to 40.
			return sprites.FindLast((CharacterProgressBarSprite a) => a.percent * (ballSpeedMaxGauge - ballSpeedBias) <= value * 100);
		}
	}
}

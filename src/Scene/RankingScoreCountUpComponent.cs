/*
 * Counts a number text from From to To over Duration using DOTween. The caller must set all three
 * properties before calling Execute.
 */
#pragma warning disable CS0168
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
	public class RankingScoreCountUpComponent : MonoBehaviour
	{
		/// <summary>カウントアップにかかる時間[s]</summary>
		const float CountUpDuration = 0.5f;

		[NotNull]
		[SerializeField]
		Text target;

		/// <summary>いくつから始めるか</summary>
		public int From { get; set; }
		/// <summary>いくつまで数えるか</summary>
		public int To { get; set; }
		/// <summary>かかる時間[s]</summary>
		public float Duration { get; set; }

		void Awake()
		{
			SerializeFieldTest.NotNullTest(this);
		}

		public void Execute()
		{
			try
			{
				// Equal endpoints are written directly, with no tween.
				if (From == To)
				{
					this.target.text = To.ToString();
				}
				else
				{
					// The getter reads From only as the start value. The setter writes only to the
					// text, so From itself never changes. The int tween shows whole numbers as it
					// counts.
					DOTween.To(() => this.From, n => this.target.text = n.ToString(), this.To, this.Duration);
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}

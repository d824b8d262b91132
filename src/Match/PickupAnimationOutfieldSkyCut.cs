/*
 * Tells the outfield sky cut's animator whether the play is a liner: SetUp classifies the pattern
 * and PlayAnimation passes the result as the isLinner parameter. Unlike the other outfield cuts it
 * sets no cut-in caption.
 */
using UnityEngine;
using UnityEngine.UI;

using Minerel.Match.Data;
using Minerel.Match.UI;

namespace Minerel.Match
{
	public class PickupAnimationOutfieldSkyCut : PickupAnimationCut
	{
		// ライナー判定
		private bool isLinner = false;

		// =========================================
		// OverrideFunc

		public override void SetUp(PickupAnimation.AnimationPattern pattern, AtBat atBat)
		{
			base.SetUp(pattern, atBat);
			// The four liner patterns (out, double, triple, home run) set isLinner; all others
			// clear it.
			switch (pattern)
			{
				case PickupAnimation.AnimationPattern.OutOutFieldLinner:
				case PickupAnimation.AnimationPattern.DoubleOutFieldLinner:
				case PickupAnimation.AnimationPattern.TripleOutFieldLinner:
				case PickupAnimation.AnimationPattern.HomeRunLinner:
				{
					isLinner = true;
					break;
				}
				default:
				{
					isLinner = false;
					break;
				}
			}
		}

		// アニメーション再生
		public override void PlayAnimation(System.Action callback = null)
		{
			base.PlayAnimation(callback);
			animator.SetBool("isLinner", isLinner);
		}
	}
}

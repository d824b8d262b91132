/*
 * Chooses between the home-run and out endings of the outfield fly cut: SetUp picks the cut-in
 * caption from the pattern and remembers the home-run case, and PlayAnimation hands that choice to
 * the animator.
 */
using UnityEngine;
using UnityEngine.UI;

using Minerel.Match.Data;
using Minerel.Match.UI;

namespace Minerel.Match
{
	public class PickupAnimationOutfieldFlyDropCut : PickupAnimationCut
	{
		// ホームラン判定
		private bool isHomeRun = false;

		// =========================================
		// OverrideFunc

		public override void SetUp(PickupAnimation.AnimationPattern pattern, AtBat atBat)
		{
			base.SetUp(pattern, atBat);
			// Only HomeRunBigFly counts as a home run; every other pattern gets the out caption.
			if (pattern == PickupAnimation.AnimationPattern.HomeRunBigFly)
			{
				isHomeRun = true;
				Context.UIParts.CutinString.SetType(CutinString.Type.HomeRun);
			}
			else
			{
				isHomeRun = false;
				Context.UIParts.CutinString.SetType(CutinString.Type.Out);
			}
			// The caption animation starts only when OnCutinAnimation is invoked, not during
			// SetUp.
			OnCutinAnimation += () =>
			{
				Context.UIParts.CutinString.StartAnimation();
			};
		}

		// アニメーション再生
		public override void PlayAnimation(System.Action callback = null)
		{
			base.PlayAnimation(callback);

			// The animator's isHomeRun parameter receives the value SetUp stored.
			animator.SetBool("isHomeRun", isHomeRun);
		}
	}
}

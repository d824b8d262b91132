/*
 * Sets up the outfield liner cut for four outcomes: SetUp maps the pattern to a cut-in caption and
 * two flags, and PlayAnimation copies those flags into the animator. A home run sets isHomeRun, a
 * double or triple sets isThrough, and any other pattern shows the out caption with both flags
 * false.
 */
using UnityEngine;
using UnityEngine.UI;

using Minerel.Match.Data;
using Minerel.Match.UI;

namespace Minerel.Match
{
	public class PickupAnimationOutfieldLinnerCut : PickupAnimationCut
	{
		//ホームラン判定
		private bool isHomeRun = false;
		/// <summary>
		/// Only the double and triple patterns set this to true; SetUp clears it for every other
		/// pattern.
		/// </summary>
		private bool isThrough = false;

		// =========================================
		// OverrideFunc

		public override void SetUp(PickupAnimation.AnimationPattern pattern, AtBat atBat)
		{
			base.SetUp(pattern, atBat);
			// Both flags are cleared first so a value left from an earlier SetUp on the same cut
			// cannot carry into the next play.
			isHomeRun = false;
			isThrough = false;
			if (pattern == PickupAnimation.AnimationPattern.HomeRunLinner)
			{
				isHomeRun = true;
				Context.UIParts.CutinString.SetType(CutinString.Type.HomeRun);
			}
			else if (pattern == PickupAnimation.AnimationPattern.DoubleOutFieldLinner)
			{
				isThrough = true;
				Context.UIParts.CutinString.SetType(CutinString.Type.Double);
			}
			else if (pattern == PickupAnimation.AnimationPattern.TripleOutFieldLinner)
			{
				isThrough = true;
				Context.UIParts.CutinString.SetType(CutinString.Type.Triple);
			}
			else
			{
				isThrough = false;
				Context.UIParts.CutinString.SetType(CutinString.Type.Out);
			}
			OnCutinAnimation += () =>
			{
				Context.UIParts.CutinString.StartAnimation();
			};
		}

		// アニメーション再生
		public override void PlayAnimation(System.Action callback = null)
		{
			base.PlayAnimation(callback);
			animator.SetBool("isHomeRun", isHomeRun);
			// With HomeRunLinner the animator gets isHomeRun true and isThrough false; with
			// TripleOutFieldLinner it gets false and true.
			animator.SetBool("isThrough", isThrough);
		}
	}
}

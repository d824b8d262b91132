/*
 * Sets up the pitcher cut-in for an at-bat: SetUp delegates to the shared pitching and batting
 * helper with the at-bat's pitcher, and PlayAnimation drives the animator from the flags that
 * helper filled in.
 */
using UnityEngine;
using UnityEngine.UI;

using Minerel.Match.Data;
using Minerel.Match.UI;

namespace Minerel.Match
{
	public class PickupAnimationPitchingCut : PickupAnimationCut
	{
		// ピッチャーカットイン
		[SerializeField] private Text ballTitle = null;			// 球種名
		[SerializeField] private Text ballSpeed = null;			// 球速

		// ヒットポイントカットイン
		private bool isHitting = false;	// 空振りしたかどうか カットインで使用
		private bool hasRareSkill = false;  // ピンク表記 カットインで使用
		private bool hasBadSkill = false; // 赤表記 カットインで使用
		private bool hasNormalSkill = false;	// 青表記 カットインで使用

		// =========================================
		// OverrideFunc

		public override void SetUp(PickupAnimation.AnimationPattern pattern, AtBat atBat)
		{
			base.SetUp(pattern, atBat);

			// The fields go by ref so the helper writes straight into this cut; false selects the
			// pitcher status and performance panels instead of the batter ones.
			PickupAnimationPitchingBattingCutCommon.SetUpCommonData(pattern, atBat, atBat.pitcher,
				ref this.isHitting, ref this.OnCutinAnimation,
				ref this.ballTitle, ref this.ballSpeed,
				ref this.hasRareSkill, ref this.hasNormalSkill, ref this.hasBadSkill,
				this.gameObject, false);
		}

		// アニメーション再生
		public override void PlayAnimation(System.Action callback = null)
		{
			base.PlayAnimation(callback);

			PickupAnimationPitchingBattingCutCommon.InitPlayAnimation(animator, isHitting, hasRareSkill, hasBadSkill, hasNormalSkill);
		}
	}
}

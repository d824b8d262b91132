/*
 * Sets up and plays the batting cut-in from the at-bat's batter, using a shared helper that fills
 * the hit and skill flags by reference.
 */
namespace Minerel.Match {
  using System;
  using UnityEngine;
  using UnityEngine.UI;
  using Minerel.Model;
  using Effect = Minerel.Model.Master.SkillEffect;

  public class PickupAnimationBattingCut : PickupAnimationCut {
    [SerializeField]
    private Text ballTitle;

    [SerializeField]
    private Text ballSpeed;

    // ヒットしたかどうか
    private bool isHitting;
    // レアスキル保持者かどうか
    private bool hasRareSkill;
    // 悪癖保持者かどうか
    private bool hasBadSkill;

    private bool hasNormalSkill;

    // 準備
    public override void SetUp(PickupAnimation.AnimationPattern pattern, Data.AtBat atBat) {

      // The base call runs first because it resets the character list, wires the animation events
      // and hides the object before the helper fills this cut's fields.
      base.SetUp (pattern, atBat);

      PickupAnimationPitchingBattingCutCommon.SetUpCommonData (pattern, atBat, atBat.batter,
        ref this.isHitting, ref this.OnCutinAnimation, ref this.ballTitle, ref this.ballSpeed,
        ref this.hasRareSkill, ref this.hasNormalSkill, ref this.hasBadSkill, this.gameObject, true);
    }

    // 実行
    public override void PlayAnimation(System.Action callback=null) {

      // The base call activates the object and stores the callback before the helper receives the
      // flags computed in SetUp.
      base.PlayAnimation (callback);

      PickupAnimationPitchingBattingCutCommon.InitPlayAnimation (this.animator,
        this.isHitting, this.hasRareSkill, this.hasBadSkill, this.hasNormalSkill);
    }
  }
}

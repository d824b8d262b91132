/*
 * Sets up the first-base cut as safe or out from the pattern and shows the matching label when the
 * result event fires.
 */
namespace Minerel.Match {
  using System;
  using UnityEngine;
  using Minerel.Model;

  public class PickupAnimationFirstBaseCut : PickupAnimationCut {
    bool isOut;

    // 準備
    public override void SetUp(PickupAnimation.AnimationPattern pattern, Data.AtBat atBat) {

      Debug.Log ("[PickupAnimationFirstBaseCut] SetUp");

      base.SetUp (pattern, atBat);

      // セーフかアウトかを判別
      if (pattern == PickupAnimation.AnimationPattern.SingleInfield || pattern == PickupAnimation.AnimationPattern.SingleOutField) {
        this.isOut = false;
      } else {
        this.isOut = true;
      }

      Context.UIParts.CutinString.SetOutOrSafe (isOut);

      this.OnCutinAnimation += () => {
        Context.UIParts.CutinString.StartAnimation ();
      };
    }

    // 実行
    public override void PlayAnimation(Action callback=null) {

      base.PlayAnimation (callback);

      // The animator is set after the base call activates the object.
      this.animator.SetBool ("isOut", this.isOut);
    }


  }
}

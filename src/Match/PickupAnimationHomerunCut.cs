/*
 * Shows the home-run label, which starts when the clip's result event fires.
 */
namespace Minerel.Match {
  using System;
  using UnityEngine;

  public class PickupAnimationHomerunCut : PickupAnimationCut {

    // 準備
    public override void SetUp(PickupAnimation.AnimationPattern pattern, Data.AtBat atBat) {

      Debug.Log ("[PickupAnimationHomerunCut] SetUp");
      base.SetUp (pattern, atBat);

      Context.UIParts.CutinString.SetType (UI.CutinString.Type.HomeRun);

      this.OnCutinAnimation += () => {
        Context.UIParts.CutinString.StartAnimation ();
      };
    }
  }
}

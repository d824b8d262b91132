/*
 * Decides from the pattern whether an infield liner is caught or gets through, and chooses the
 * label that starts on the result event.
 */
namespace Minerel.Match {
  using System;

  public class PickupAnimationInfieldLinnerCut : PickupAnimationCut {

    bool isThrough;

    // 準備
    public override void SetUp(PickupAnimation.AnimationPattern pattern, Data.AtBat atBat) {
      base.SetUp (pattern, atBat);

      // Only OutInfieldLinner counts as caught. Every other pattern passes through, and only
      // SingleOutField sets the Single label; other patterns set no label type here.
      if (pattern == PickupAnimation.AnimationPattern.OutInfieldLinner) {
        // アウトならメッセージも追加
        this.isThrough = false;
        Context.UIParts.CutinString.SetType (UI.CutinString.Type.Out);
      } else {
        // 抜けたならTrue
        this.isThrough = true;
        if (pattern == PickupAnimation.AnimationPattern.SingleOutField) {
          // シングルなら「シングル！」を表示
          Context.UIParts.CutinString.SetType (UI.CutinString.Type.Single);
        }
      }

      this.OnCutinAnimation += () => {
        Context.UIParts.CutinString.StartAnimation ();
      };
    }

    // 実行
    public override void PlayAnimation(Action callback=null) {

      base.PlayAnimation (callback);

      // The value is passed to the animator after the base call activates the object.
      this.animator.SetBool ("isThrough", this.isThrough);
    }
  }
}

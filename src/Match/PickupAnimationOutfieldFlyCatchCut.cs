/*
 * Decides from the pattern whether an outfield fly is caught or drops, and chooses the label that
 * starts on the result event.
 */
namespace Minerel.Match {
  using System;

  public class PickupAnimationOutfieldFlyCatchCut : PickupAnimationCut {
    bool isThrough;

    // 準備
    public override void SetUp(PickupAnimation.AnimationPattern pattern, Data.AtBat atBat) {
      base.SetUp (pattern, atBat);

      // Only OutOutFieldFly counts as caught. The Double and Triple patterns set their labels, and
      // any other pattern drops the ball without setting a label type here.
      if (pattern == PickupAnimation.AnimationPattern.OutOutFieldFly) {
        // アウトならメッセージも追加
        this.isThrough = false;
        Context.UIParts.CutinString.SetType (UI.CutinString.Type.Out);
      } else {
        // 抜けたならTrue
        this.isThrough = true;
        // メッセージも追加
        if (pattern == PickupAnimation.AnimationPattern.DoubleOutFieldFly) {
          Context.UIParts.CutinString.SetType (UI.CutinString.Type.Double);
        } else if (pattern == PickupAnimation.AnimationPattern.TripleOutFieldFly) {
          Context.UIParts.CutinString.SetType (UI.CutinString.Type.Triple);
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

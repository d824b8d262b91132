namespace Minerel.Match {
  using UnityEngine;
  using UnityEngine.UI;
  using System;
  using Minerel.GUI;

  /// <summary>
  /// Intro scene that can end either from an animation event or from one click on the background.
  /// </summary>
  public class IntroAnimation : MonoBehaviour {

    // 背景ボタン

    [SerializeField]
    private Button backgroundBtn;

    // コールバック

    private Action finishCallback;

    // アニメーション再生
    public void PlayAnimation(Action callback=null) {

      finishCallback = callback;

      // OnClickを格納

      if (backgroundBtn != null) {
        // A click skips to the end; if the animation event also fires later, the callback does
        // not run again.
        backgroundBtn.OnOneClick (() => {
          FinishEventTriggered ();
        });
      } else {
        Debug.LogError ("backgroundBtn is null.");
      }
    }

    // 終了イベント（Animationイベントで呼び出しています）
    public void FinishEventTriggered() {
      if (finishCallback != null) {
        Action callback = finishCallback;
        finishCallback = null;
        callback.Invoke ();
      }
    }
  }
}

/*
 * Shows an episode's log text in a closable dialog. Show fills the text and scrolls to the end,
 * while Start wires the close button and sets two star images spinning in opposite directions.
 */
using DG.Tweening;
using Minerel.Charageki.Data;
using Minerel.GUI;
using UnityEngine.UI;

namespace Minerel.Dialog
{
  public class CharagekiLogDialog : DialogBase<CharagekiLogDialog, EpisodeLog>
  {
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Button buttonClose;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.ScrollRect scrollRect;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text textLog;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Image starLarge;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Image starSmall;

    private void Start()
    {
      this.buttonClose.OnOneClick((System.Action) (() => this.Close()));
      this.AnimateStars();
    }

    public override void OnBackEvent()
    {
      this.Close();
    }

    public override void Show(EpisodeLog log)
    {
      if (log != null)
        this.textLog.text = log.GetAll();
      // This runs even when log is null, so the view still jumps to the bottom of whatever text it
      // already holds.
      this.SetScrollPositionBottom();
    }

    private void SetScrollPositionBottom()
    {
      // Zero is the bottom of a vertical ScrollRect, so the last log lines are in view.
      this.scrollRect.verticalNormalizedPosition = 0.0f;
    }

    private void AnimateStars()
    {
      // The large star turns -360 degrees relative, linear and endlessly (-1 loops), every 3.2
      // seconds. The small star turns +360 every 1.6 seconds, so it spins twice as fast the other
      // way.
      this.starLarge.transform.DORotate(new UnityEngine.Vector3(0.0f, 0.0f, -360f), 3.2f, DG.Tweening.RotateMode.Fast).SetRelative<DG.Tweening.Tweener>(true).SetLoops<DG.Tweening.Tweener>(-1).SetEase<DG.Tweening.Tweener>(DG.Tweening.Ease.Linear);
      this.starSmall.transform.DORotate(new UnityEngine.Vector3(0.0f, 0.0f, 360f), 1.6f, DG.Tweening.RotateMode.Fast).SetRelative<DG.Tweening.Tweener>(true).SetLoops<DG.Tweening.Tweener>(-1).SetEase<DG.Tweening.Tweener>(DG.Tweening.Ease.Linear);
    }
  }
}

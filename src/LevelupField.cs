/*
 * Shows a before/after status pair for level-up results, with an arrow between the two values. The
 * integer and string SetStatus overloads decide whether a change should appear, and both pass
 * their result to SetStatusString. SetStatusString sets the texts and shows or hides the
 * after-text and arrow together. Awake hides the arrow and after-text until a value is set, and
 * HideAfterStatus hides them again.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * LevelupField
*/
public class LevelupField :MonoBehaviour {
  /// <summary>
  /// Rich-text color tag. SetStatus(string, string) puts the after value in place of {0} so the new
  /// value is drawn in this color.
  /// </summary>
  public static readonly string UpstringFormat = "<color=#ffa500ff>{0}</color>";
  [SerializeField] protected GameObject arrow; // !< ステータスが進化した時に表示する、矢印
  [SerializeField] private Text beforeStatus; // !< 変化前の表示
  [SerializeField] private Text afterStatus; // !< 変化後の表示

  //!< startのタイミングでarry非表示
   private void Awake() {
    arrow.gameObject.SetActive(false);
    if(afterStatus.IsNull() == false) {
      afterStatus.gameObject.SetActive(false);
    }
   }
  /**
   * ステータス更新あり(Int
  */
  public void SetStatus(int before, int? after= null) {
    // The after value is shown only when it is strictly greater. For example, before 10 and after
    // 12 shows "10" and a colored "12". After 10, 8 or null shows only "10", so a drop looks the
    // same as no change.
    if( after != null && before < after.Value) {
      SetStatus(before.ToString(), after.ToString());
    } else {
      SetStatusString(before.ToString(), string.Empty);
    }
  }

  /**
   * ステータス更新あり(string
  */
  public void SetStatus(string before, string after) {
    // Null or empty input is passed on without the color tag. Wrapping an empty string would give
    // a non-empty tag, and SetStatusString would then show the arrow.
    if(string.IsNullOrEmpty(after)) {
      SetStatusString(before,string.Empty);
    }else {
      SetStatusString(before, string.Format(UpstringFormat, after));
    }
  }

  /**
   * ステータスの更新
   * @param before: 更新前のStatus
   * @param after: 更新後のStatus ない場合はni空文字を与えて変化後を表示しない
  */
  public void  SetStatusString(string before, string after) {
    //!< 引数が空文字ではない場合、表示前後両方を表示
    if(string.IsNullOrEmpty(after) == false) {
      // The before and after texts are optional and are null-checked, but the arrow must be
      // assigned because it is used unchecked.
      if(beforeStatus != null) {
        beforeStatus.text = before;
      }
      if(afterStatus != null) {
        afterStatus.text = after;
        afterStatus.gameObject.SetActive(true);
      }
      arrow.SetActive(true);
    } else {
    //!< 引数が空文字の場合、表示前のみを表示
      if(beforeStatus != null) {
        beforeStatus.text = before;
      }
      if(afterStatus != null) {
        afterStatus.gameObject.SetActive(false);
      }
      arrow.SetActive(false);
    }
  }

  /// <summary>
  /// Leaves the before text as it is.
  /// </summary>
  public void HideAfterStatus() {
    arrow.SetActive(false);
    afterStatus.gameObject.SetActive(false);
  }
}

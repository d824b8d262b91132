using UnityEngine;
using UnityEngine.UI;

/**
 * LevelupImageField
*/
public class LevelupImageField :LevelupField {
  [SerializeField] private Image beforeImage; // !< 変化前画像
  [SerializeField] private Image afterImage; // !< 変化後画像

  /**
    * @brief ステータスに変更なし
    * @param: before　アップ前(アップ後それがない時)
    * @memo: 矢印とアップ後の表示を非アクティブ化
  */
  public void SetStatus(Sprite before) {
    beforeImage.sprite = before;
    arrow.SetActive(false);
    afterImage.enabled = false;
  }

  /**
   * @brief ステータス更新あり
   * @param: before アップ前ステータス
   * @param: after アップ後ステータス
  */
  public void SetStatus(Sprite before, Sprite after) {
    // A null after sprite means no change and falls back to the single-image form.
    if(after == null) {
      SetStatus(before);
    }else {
      beforeImage.sprite = before;
      afterImage.sprite = after;
      arrow.SetActive(true);
      afterImage.enabled = true;
    }
  }
}

/*
 * Shows the resulting potential-rank sprite. The arrow is shown for any difference between the
 * before and after ranks, not only for a rise.
 */
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

/**
 * LevelupResultAbilityContent
*/
public class LevelupResultAbilityContent :MonoBehaviour {
  
  [SerializeField] private Image levelupResultAbility; // 現在ポテンシャルランク格納用
  [SerializeField] private GameObject levelupResultAbilityArrow; // 潜在能力アップ時表示オブジェクト

  /*
  @brief ランク表示Setter
  */
  public void SetRankImage(PotentialRank beforeStatus, PotentialRank afterStatus) {
    levelupResultAbility.sprite = afterStatus.GetSprite();
    levelupResultAbilityArrow.SetActive(beforeStatus != afterStatus);
    Debug.Log($"{this.gameObject.name} is rank up {beforeStatus} to {afterStatus}");
  }
}

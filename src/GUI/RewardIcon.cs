/*
 * Shows a story reward slot in one of two states. SetData places a gift icon under the reward item
 * object and hides the accepted mark, while Accerpted hides the reward item and shows the mark.
 */
using Minerel.GUI;
using Minerel.Model;
using UnityEngine;

namespace  Minerel.GUI
{
    /// <summary>
    /// 報酬アイコン
    /// </summary>
    public class RewardIcon : MonoBehaviour
    {
        [SerializeField]
        GameObject rewardItem;

        [SerializeField]
        GameObject accerpted;

        [SerializeField]
        GameObject giftIconPrefab;

        /// <summary>
        /// 報酬アイテムアイコンの設定
        /// </summary>
        /// <param name="giftableType"></param>
        /// <param name="giftableId"></param>
        public void SetData(string giftableType, int giftableId)
        {
            // Each call instantiates a fresh icon as a child of rewardItem.
            var gift = GameObjectUtil.InstantiateWith<GiftableObjectIcon>(giftIconPrefab, rewardItem.transform, null);
            gift.SetGiftItem(giftableType, giftableId);
            accerpted.SetActive(false);
        }

        public void Accerpted()
        {
            rewardItem.SetActive(false);
            accerpted.SetActive(true);
        }
    }
}

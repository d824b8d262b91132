/*
 * Shows a planning card before and after it is strengthened, each in its own
 * TrainingMenuComponent, and switches the background image on or off.
 */
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    public class TrainingMenu : MonoBehaviour
    {
        [SerializeField]
        private TrainingMenuComponent beforeCardComponent;
        [SerializeField]
        private TrainingMenuComponent afterCardComponent;

        [SerializeField]
        private Image bgImage;

        /// <summary>
        /// カード強化後の差分表示
        /// </summary>
        /// <param name="beforeCardInfo"> 情報カード強化前データ </param>
        /// <param name="afterCardInfo"> 情報カード強化後データ </param>
        public void ShowDifference(SuccessPlanningCard beforeCardInfo, SuccessPlanningCard afterCardInfo)
        {
            // Nothing is updated only when both cards are null. A single null, such as a missing
            // before card, is still passed to its component.
            if (beforeCardInfo == null && afterCardInfo == null)
            {
                return;
            }

            // 前後の情報カードデータをそれぞれのコンポーネント に渡す
            beforeCardComponent.Set(beforeCardInfo);
            afterCardComponent.Set(afterCardInfo);
        }

        /// <summary>
        /// 背景画像の表示切替
        /// </summary>
        /// <param name="isSet"> 背景画像を表示するか </param>
        public void SetBgImage(bool isSet)
        {
            // Only the Image component is switched; the object itself stays active.
            bgImage.enabled = isSet;
        }
    }
}

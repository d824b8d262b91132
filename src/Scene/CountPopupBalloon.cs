/*
 * Writes a count into the balloon label, capped at CountMax: with the default of 99, a count of 42
 * shows "42" and 150 shows "99+".
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    /// <summary>
    /// 数に合わせて数字が変化するバルーンゲージ
    /// </summary>
    public class CountPopupBalloon : MonoBehaviour
    {
        [SerializeField]
        Text countText;

        [SerializeField]
        int CountMax = 99;

        public int Count 
        { 
            set 
            {
                countText.text = value <= CountMax ? value.ToString() : string.Format("{0}+", CountMax);
            }
        }
    }
}

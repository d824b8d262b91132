/*
 * Fades a sibling Image from startColor to endColor over fadeTime seconds. Start copies the
 * parent's layer and applies startColor, and FadeStart then runs a coroutine that lerps the color
 * once per frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Minerel.GUI
{
    /// <summary>
    /// フェードアウトスプライト
    /// </summary>
    public class FadeSprite : MonoBehaviour
    {
        /// <summary>
        /// フェードスタート時の色
        /// </summary>
        [SerializeField]
        private Color startColor;
        /// <summary>
        /// フェード終了時の色
        /// </summary>
        [SerializeField]
        private Color endColor;
        /// <summary>
        /// フェードする時間
        /// </summary>
        [SerializeField]
        private float fadeTime = 0f;
        /// <summary>
        /// 描画をフェードさせるイメージ
        /// </summary>
        private Image fadeImage;

        // Use this for initialization
        void Start()
        {
            if (this.transform.parent != null)
            {
                // Matching the parent's layer means the sprite is drawn by the same cameras as its
                // parent.
                this.gameObject.layer = this.transform.parent.gameObject.layer;
            }

            fadeImage = GetComponent<Image>();

            fadeImage.color = startColor;
        }

        /// <summary>
        /// フェードの開始
        /// </summary>
        public void FadeStart()
        {
            StartCoroutine(FadeUpdate());
        }

        public void FadeStart(float fadeTime_) 
        {
            fadeTime = fadeTime_;
            // The new duration is stored in the field, so later parameterless FadeStart calls
            // reuse it.
            StartCoroutine(FadeUpdate());
        }

        /// <summary>
        /// 色の変化をまとめる
        /// </summary>
        IEnumerator FadeUpdate()
        {
            // 演出用オブジェクトの時間は止まらないので単純に時間で比較する
            if (fadeTime <= 0)
            {
                fadeImage.color = endColor;
                yield break;
            }

            float currentTime = 0;
            // Example: a fadeTime of 0.5 with 0.1 s frames gives about five steps, at t 0.2 up to
            // 1.0; Color.Lerp clamps t, so overshooting on the last frame still lands on endColor.
            while (0 < fadeTime && currentTime < fadeTime)
            {
                currentTime += Time.deltaTime;
                fadeImage.color = Color.Lerp(startColor, endColor, currentTime / fadeTime);

                yield return 0;
            }
        }
    }
}

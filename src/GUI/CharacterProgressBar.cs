/*
 * Fills a bar image by the ratio of current to max and prints the value. The sprite is chosen from
 * the CharacterProgressBarSetting singleton by current value. Ball speed uses its own sprite
 * lookup and adds ballSpeedBias to the printed number.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Minerel.GUI
{
    public class CharacterProgressBar : MonoBehaviour
    {
        [SerializeField]
        private Image progressBar;

        [SerializeField]
        private Text statusText;

        public void SetValue(Int32 max,Int32 current)
        {
            var setting = CharacterProgressBarSetting.I.GetSprite(current);

            SetProgressbar(max, current, setting);
        }

        public void SetBallSpeedValue(Int32 max, Int32 current)
        {
            var setting = CharacterProgressBarSetting.I.GetBallSpeedSprite(current);

            SetBallSpeedProgressbar(max, current, setting);
        }

        void SetProgressbar(Int32 max, Int32 current ,CharacterProgressBarSetting.CharacterProgressBarSprite setting)
        {
            if (setting != null)
            {
                progressBar.sprite = setting.sprite;
            }
            // For example, max 200 and current 50 give a fillAmount of 0.25; a null setting keeps
            // the previous sprite.
            progressBar.fillAmount = (float)current / (float)max;
            statusText.text = current.ToString();
        }

        void SetBallSpeedProgressbar(Int32 max, Int32 current, CharacterProgressBarSetting.CharacterProgressBarSprite setting)
        {
            if (setting != null)
            {
                progressBar.sprite = setting.sprite;
            }
            progressBar.fillAmount = (float)current / (float)max;
            // The bias changes only the text, and fillAmount still uses the raw current.
            statusText.text = (current + CharacterProgressBarSetting.I.ballSpeedBias).ToString();
        }
    }
}

/*
 * Shows a character's stats on the level-up result screen. The Before methods write the old values
 * and hide every gain label. The After methods write the new values and the gains, then show the
 * gain labels again. Fielder and pitcher stats are filled by separate calls, and
 * TogglePitcherStatus hides the pitcher value texts' parents. Calls are expected in
 * Before-then-After order, because only SetUpTextActive toggles all seven gain labels together.
 */
using System;
using Minerel.GUI;
using Minerel.Model;
using UnityEngine.UI;

namespace Minerel.Scene
{
    [Serializable]
    public class LevelupResultStatus
    {
        [UnityEngine.SerializeField]
        private Text meetText;

        [UnityEngine.SerializeField]
        private Text meetUp;

        [UnityEngine.SerializeField]
        private Text agilityText;

        [UnityEngine.SerializeField]
        private Text agilityUp;

        [UnityEngine.SerializeField]
        private Text ballSpeedText;

        [UnityEngine.SerializeField]
        private Text ballSpeedUp;

        [UnityEngine.SerializeField]
        private Text staminaText;

        [UnityEngine.SerializeField]
        private Text staminaUp;

        [UnityEngine.SerializeField]
        private Text powerText;

        [UnityEngine.SerializeField]
        private Text powerUp;

        [UnityEngine.SerializeField]
        private Text defenseText;

        [UnityEngine.SerializeField]
        private Text defenseUp;

        [UnityEngine.SerializeField]
        private Text accuracyText;

        [UnityEngine.SerializeField]
        private Text accuracyUp;

        /// <summary>
        /// Hides all seven gain labels, including the pitcher ones, before writing the four fielder
        /// values.
        /// </summary>
        public void BeforeFielder(FielderStatus beforeFielderStatus)
        {
            SetUpTextActive(false);
            meetText.text = beforeFielderStatus.meet.ToString();
            powerText.text = beforeFielderStatus.power.ToString();
            agilityText.text = beforeFielderStatus.agility.ToString();
            defenseText.text = beforeFielderStatus.defence.ToString();
        }

        /// <summary>
        /// Ball speed goes through the localized "BallSpeedFormat" string, while accuracy and
        /// stamina are plain numbers. This applies here and in AfterPitcher.
        /// </summary>
        public void BeforePitcher(PitcherStatus beforePitcherStatus)
        {
            SetUpTextActive(false);
            ballSpeedText.text = string.Format(Localize.I.Get("BallSpeedFormat"), beforePitcherStatus.ballSpeed);
            accuracyText.text = beforePitcherStatus.accuracy.ToString();
            staminaText.text = beforePitcherStatus.stamina.ToString();
        }

        /// <summary>
        /// Each gain is after minus before. For example, meet going from 40 to 43 shows "43" with a
        /// "(+3)" label.
        /// </summary>
        public void AfterFielder(FielderStatus beforeFielderStatus, FielderStatus afterFielderStatus)
        {
            meetText.text = afterFielderStatus.meet.ToString();
            meetUp.text = ResultString(afterFielderStatus.meet - beforeFielderStatus.meet);
            powerText.text = afterFielderStatus.power.ToString();
            powerUp.text = ResultString(afterFielderStatus.power - beforeFielderStatus.power);
            agilityText.text = afterFielderStatus.agility.ToString();
            agilityUp.text = ResultString(afterFielderStatus.agility - beforeFielderStatus.agility);
            defenseText.text = afterFielderStatus.defence.ToString();
            defenseUp.text = ResultString(afterFielderStatus.defence - beforeFielderStatus.defence);
            SetUpTextActive(true);
        }

        public void AfterPitcher(PitcherStatus beforePitcherStatus, PitcherStatus afterPitcherStatus)
        {
            ballSpeedText.text = string.Format(Localize.I.Get("BallSpeedFormat"), afterPitcherStatus.ballSpeed);
            ballSpeedUp.text = ResultString(afterPitcherStatus.ballSpeed - beforePitcherStatus.ballSpeed);
            accuracyText.text = afterPitcherStatus.accuracy.ToString();
            accuracyUp.text = ResultString(afterPitcherStatus.accuracy - beforePitcherStatus.accuracy);
            staminaText.text = afterPitcherStatus.stamina.ToString();
            staminaUp.text = ResultString(afterPitcherStatus.stamina - beforePitcherStatus.stamina);
            SetUpTextActive(true);
        }

        public void TogglePitcherStatus(bool isPitcher)
        {
            staminaText.transform.parent.gameObject.SetActive(isPitcher);
            ballSpeedText.transform.parent.gameObject.SetActive(isPitcher);
            accuracyText.transform.parent.gameObject.SetActive(isPitcher);
        }

        /// <summary>
        /// A gain of zero or less gives an empty string, so unchanged or lowered stats show no
        /// label. A gain of 3 gives "&lt;color=X&gt;(+3)&lt;/color&gt;", where X is the Orange
        /// colour code. This is Unity rich text, and LevelupResultView reuses it for level and
        /// excess gains.
        /// </summary>
        public static string ResultString(int gain)
        {
            if (gain <= 0)
            {
                return string.Empty;
            }
            return string.Format("<color={0}>(+{1})</color>", GetGainColor(), gain);
        }

        private static string GetGainColor()
        {
            // The colour is looked up from the Orange font setting again on every call.
            return CommonUtil.ConvertToColorCode(TextSetting.I.GetFontColorSetting(TextSetting.FontColor.Orange).color);
        }

        /// <summary>
        /// Shows or hides the gain labels for all seven stats together, whether or not the
        /// character is a pitcher.
        /// </summary>
        private void SetUpTextActive(bool active)
        {
            meetUp.gameObject.SetActive(active);
            powerUp.gameObject.SetActive(active);
            agilityUp.gameObject.SetActive(active);
            defenseUp.gameObject.SetActive(active);
            ballSpeedUp.gameObject.SetActive(active);
            accuracyUp.gameObject.SetActive(active);
            staminaUp.gameObject.SetActive(active);
        }
    }
}

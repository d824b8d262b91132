/*
 * Shows a pitcher's ball speed, accuracy and stamina on three progress bars, scaled by the
 * CharacterProgressBarSetting limits.
 */
using UnityEngine;
using Minerel.Model;
// ピッチャー用能力リスト

namespace Minerel.GUI {
	public class PitcherStatusList : MonoBehaviour {
		[SerializeField]
		private CharacterProgressBar ballSpeedProgressBar;
		[SerializeField]
		private CharacterProgressBar accuracyProgressBar;
		[SerializeField]
		private CharacterProgressBar staminaProgressBar;
		private int teamSkillAddSpeed;
		private int teamSkillAddControl;
		private int teamSkillAddStamina;

		public void SetCharacter(Character character) {
			var pitcherStatus = character.PitcherStatus;
			// The bias is taken off both the limit and the speed: bias 80, max 170 and speed 125
			// pass (90, 45).
			ballSpeedProgressBar.SetBallSpeedValue(
				CharacterProgressBarSetting.I.ballSpeedMaxGauge - CharacterProgressBarSetting.I.ballSpeedBias,
				pitcherStatus.ballSpeed - CharacterProgressBarSetting.I.ballSpeedBias
			);
			// Accuracy and stamina share one limit, statusMaxGauge.
			accuracyProgressBar.SetValue(CharacterProgressBarSetting.I.statusMaxGauge, pitcherStatus.accuracy);
			staminaProgressBar.SetValue(CharacterProgressBarSetting.I.statusMaxGauge, pitcherStatus.stamina);
		}
	}
}

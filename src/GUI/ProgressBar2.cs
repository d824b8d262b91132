/*
 * Shows a level from 0 to 1 as an image fill, and turns on a full effect only when the level is
 * exactly 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI {
	// 一定値ごとの表示制御
	public class ProgressBar2 : MonoBehaviour {
		[SerializeField]
		private Image barImage;
		[SerializeField]
		private GameObject fullEffectObject;

		[Range(0, 1.0f), SerializeField]
		private float defaultLevel = 1.0f;
		public float CurrentLevel {
			get {
				return currentLevel;
			}
		}
		private float currentLevel;

		public void SetLevel(float level) {
			// Out-of-range input is clamped, so 1.3 becomes 1 and shows the full effect.
			currentLevel = Mathf.Clamp01(level);
			if (barImage) {
				barImage.fillAmount = currentLevel;
			}
			if (fullEffectObject) {
				fullEffectObject.SetActive(currentLevel == 1.0f);
			}
		}

		private void Setup() {
			barImage.type = Image.Type.Filled;
		}

		private void Awake() {
			Setup();
		}
	}
}

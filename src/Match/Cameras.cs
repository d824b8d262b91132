/*
 * Serializable group of four match cameras, assigned in the inspector and exposed read-only. Each
 * SetActive method toggles the camera's whole GameObject, so other components on that object
 * switch with it. SetActiveAll applies one state to all four.
 */
using UnityEngine;

namespace Minerel.Match {
	[System.Serializable]
	public class Cameras {

		[SerializeField]
		Camera scoreBoardCamera;
		public Camera ScoreBoardCamera {
			get { return scoreBoardCamera; }
		}
		[SerializeField]
		Camera uiCamera;
		public Camera UICamera {
			get { return uiCamera; }
		}
		[SerializeField]
		Camera cutinCamera;
		public Camera CutinCamera {
			get { return cutinCamera; }
		}
		[SerializeField]
		Camera strCamera;
		public Camera StrCamera {
			get { return strCamera; }
		}

		public void SetActiveScoreBoardCamera (bool val) {
			scoreBoardCamera.gameObject.SetActive (val);
		}
		public void SetActiveUICamera (bool val) {
			uiCamera.gameObject.SetActive (val);
		}
		public void SetActiveCutinCamera (bool val) {
			cutinCamera.gameObject.SetActive (val);
		}
		public void SetActiveStrCamera (bool val) {
			strCamera.gameObject.SetActive (val);
		}
		public void SetActiveAll (bool val) {
			scoreBoardCamera.gameObject.SetActive (val);
			uiCamera.gameObject.SetActive (val);
			cutinCamera.gameObject.SetActive (val);
			strCamera.gameObject.SetActive (val);
		}
	}
}

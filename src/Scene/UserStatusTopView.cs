/*
 * Switches the user status screen between a display mode and an edit mode by toggling two child
 * objects. It reports a header title key for each mode and remembers the current mode for back
 * navigation.
 */
using System;
using Minerel.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene {
	public class UserStatusTopView : MonoBehaviour {
		public enum ViewMode {
			ShowStatus,
			ChangeStatus,
		}

		ViewMode viewMode = ViewMode.ShowStatus;

		[SerializeField] Button changeStatusButton = null;
		[SerializeField] ShowUserStatusMode showView = null;
		[SerializeField] ChangeUserStatusMode changeView = null;

		public event Action<string> OnTitleChange = null;

		void Start() {
			changeStatusButton.OnOneClick(() => {
				SetViewMode(ViewMode.ChangeStatus);
			});

			SetViewMode(viewMode);
		}

		public void SetViewMode(ViewMode nextMode) {
			showView.gameObject.SetActive(nextMode == ViewMode.ShowStatus);
			changeView.gameObject.SetActive(nextMode == ViewMode.ChangeStatus);

			if (OnTitleChange != null) {
				switch (nextMode) {
					case ViewMode.ShowStatus:
						OnTitleChange("UserStatusHeader");
						break;

					case ViewMode.ChangeStatus:
						OnTitleChange("UserStatusChangeHeader");
						// Pre-fills the edit inputs; like the title change, this happens only
						// while a title listener is attached.
						changeView.SetInputCurrent();
						break;
				}
			}

			viewMode = nextMode;
		}

		public void Back() {
			// Back from edit mode returns to the status display; back from the status display
			// leaves the scene.
			switch (viewMode) {
				case ViewMode.ShowStatus:
					Manager.SceneManager.I.ChangePrevious();
					break;

				default:
					SetViewMode(ViewMode.ShowStatus);
					break;
			}
		}
	}
}

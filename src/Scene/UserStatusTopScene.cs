/*
 * Scene wrapper that forwards the view's title changes to the common header and routes the back
 * key to the view's Back.
 */
using Minerel.GUI;
using UnityEngine;

namespace Minerel.Scene {
	[SceneManifest("UserStatusTop", ClearHistory = true)]
	public class UserStatusTopScene : SceneBase<UserStatusTopScene> {
		[SerializeField] UserStatusTopView view = null;
		[SerializeField] CommonHeader commonHeader = null;

		void Awake() {
			view.OnTitleChange += titleKey => commonHeader.SetTitle(titleKey);
		}

		public override void SceneBackKeyDelegate() {
			view.Back();
		}
	}
}

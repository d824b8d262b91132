/*
 * Shows one loading screen shared by many callers, counted through Handler objects. Handler.Show
 * calls Retain, which raises the screen type if the new one ranks higher and shows the screen when
 * the first handler registers. Handler.Hide or Dispose calls Release, and when the last handler
 * goes the screen hides and resets to ScreenType.None. Handlers are held as weak references, so
 * Update drops a handler collected without being released and hides the screen the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	/// <summary>
	/// ローディング画面管理クラス
	/// </summary>
	public class LoadingScreen : MonoBehaviour
	{
		//----------------------------------------------------------
		//	static property
		//----------------------------------------------------------
		public enum ScreenType
		{
			/// <summary>
			/// Order matters: Retain only moves to a type with a larger value, so a later
			/// Transparent request cannot lower an Opaque screen.
			/// </summary>
			None = 0,
			Transparent,
			Opaque,
			OpaqueWithTips,
			OnDemandDownload,
			AssetDownload,
			TutorialWhite,
		}

		public enum Sequence
		{
			Shown,
			Hidden,
		}

		//----------------------------------------------------------
		//	variables
		//----------------------------------------------------------
		[SerializeField] private UnityEngine.Camera loadingcamera;
		public UnityEngine.Camera Loadingcamera {
			get { return loadingcamera; }
		}
		
		[SerializeField] private GraphicRaycaster raycaster;
		private Sequence currentSequence = Sequence.Hidden;
		private LoadingScreen.ScreenType currentScreenType = ScreenType.None;
		/// <summary>
		/// Weak references mean the screen never keeps a handler alive, so the caller must hold its
		/// handler for the screen to stay shown.
		/// </summary>
		private List<WeakReference> handlers = new List<WeakReference>();

		//----------------------------------------------------------
		//	MonoBehaviour
		//----------------------------------------------------------

		private void Awake()
		{
			// Includes inactive parts so every part starts hidden, and raycasts stay off until the
			// screen is shown.
			var parts = GetComponentsInChildren<LoadingScreenPart>(true);
			foreach (var part in parts)
			{
				part.gameObject.SetActive(false);
			}
			raycaster.enabled = false;
		}

		private void Update()
		{
			// Hiding only when something was removed on this frame keeps an already empty list
			// from calling Hide every frame.
			var removeCount = this.handlers.RemoveAll(w => !w.IsAlive);
			if(0 < removeCount && handlers.Count == 0)
			{
				// すべてのハンドラが存在しなくなったら暗転を開始する。
				this.Hide();
			}
		}

		//----------------------------------------------------------
		//	inner class
		//----------------------------------------------------------
		public class Handler : IDisposable
		{
			/// <summary>
			/// Null after Dispose; the state properties then report both shown and hidden, so waits
			/// on a disposed handler end at once.
			/// </summary>
			private LoadingScreen screen;

			//----------------------------------------------------------
			//	property
			//----------------------------------------------------------
			// ローディング画面は表示中
			public bool Showing { get { return (screen == null) || (Sequence.Shown == this.screen.currentSequence); } }
			// ローディング画面は暗転中
			public bool Hiding { get { return !Showing; } }
			// ローディング画面は表示し終わった
			public bool Shown { get { return (null == screen) || (Sequence.Shown == this.screen.currentSequence); } }
			// ローディング画面は暗転し終わった
			public bool Hidden { get { return (null == screen) || (Sequence.Hidden == this.screen.currentSequence); } }

			public ScreenType CurrentScreenType { get { return screen != null ? screen.currentScreenType : ScreenType.None; } }

			//----------------------------------------------------------
			//	constructor
			//----------------------------------------------------------
			public Handler(LoadingScreen screen)
			{
				this.screen = screen;
			}

			//----------------------------------------------------------
			//	public function
			//----------------------------------------------------------
			// ローディング画面を表示する。この操作をしたハンドラはDisposeもしくはHideを呼ぶ責任がある。
			public void Show(ScreenType screenType)
			{
				if (null != screen)
				{
					screen.Retain(this, screenType);
				}
			}

			// アタッチしたローディング画面ハンドラを破棄する。すべてのハンドラがHideかDisposeされたら、パターンに応じた暗転を開始する。
			public void Hide()
			{
				if(null != screen)
				{
					screen.Release(this);
				}
			}

			//----------------------------------------------------------
			//	IDisposable
			//----------------------------------------------------------
			public void Dispose()
			{
				Hide();
				screen = null;
			}

			// 表示し終わるまで待機する。
			public IEnumerator WaitForShown() {
				while (!this.Shown) {
					yield return null;
				}
			}

			public IEnumerator WaitForHidden() {
				while (!this.Hidden) {
					yield return null;
				}
			}
		}

		//----------------------------------------------------------
		//	public function
		//----------------------------------------------------------
		
		// ローディング画面を表示する。
		internal void Retain(Handler handler, ScreenType screenType)
		{
			if (handler == null) {
				return;
			}
			
			// Example: handler A shows Transparent and handler B shows Opaque, so the screen
			// becomes Opaque and stays so until both are released.
			if (screenType > this.currentScreenType) {
				this.SetScreenType(screenType);
			}
			
			// A handler that is already registered adds nothing, so calling Show twice needs only
			// one Hide.
			var index = this.handlers.FindIndex(w => (w.IsAlive && w.Target == handler));
			
			if (index < 0) {
				this.handlers.Add(new WeakReference(handler));
				if (this.handlers.Count == 1) {
					this.Show();
				}
			}
		}

		// ハンドラを破棄する
		internal void Release(Handler handler)
		{
			// Dead references are cleared in the same pass; releasing an unregistered handler with
			// no dead entries removes nothing and does not hide.
			var removeCount = this.handlers.RemoveAll(w => !w.IsAlive || w.Target == handler);
			if(1 <= removeCount && this.handlers.Count == 0)
			{
				this.Hide();
			}
		}

		private void SetScreenType(ScreenType screenType)
		{
			this.currentScreenType = screenType;

			var parts = GetComponentsInChildren<LoadingScreenPart>(true);
			foreach (var part in parts)
			{
				part.SetActiveByScreenType(screenType);
			}
		}

		//----------------------------------------------------------
		//	private function
		//----------------------------------------------------------
		private void Show()
		{
			this.currentSequence = Sequence.Shown;
			this.raycaster.enabled = true;
		}

		private void Hide()
		{
			this.currentSequence = Sequence.Hidden;
			this.raycaster.enabled = false;
			this.SetScreenType(ScreenType.None);
		}
	}
}

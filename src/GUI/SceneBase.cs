/*
 * Base for scene roots. Initialize plays the scene's BGM and runs SceneStart, while Mask and
 * Unmask hide and restore the scene's camera, canvases, particles and music. The generic forms add
 * static helpers that build an Intent for the scene type and hand it to SceneManager. The argument
 * form also passes the Intent's argument to SceneStart.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Minerel.Manager;
using UnityEngine;

namespace Minerel.GUI {
	public class SceneBase : MonoBehaviour {
		[SerializeField]
		private Canvas canvas;
		public Canvas Canvas { get { return canvas; } }

		[SerializeField]
		private Camera mainCamera;
		public Camera MainCamera { get { return mainCamera; } }

		[SerializeField]
		private string bgmId;

		private Stack<Canvas> disableCanvases;
		private Stack<ParticleSystemRenderer> disableParticles;

		public virtual void Initialize(Intent intent) {
			if (!string.IsNullOrEmpty(bgmId)) {
				AudioManager.I.PlayBgm(bgmId);
			}
			SceneStart();
		}

		public virtual void SceneStart() {
		}

		public virtual void SceneBackKeyDelegate() {
			SceneManager.I.ChangePrevious();
		}

		public void SaveSceneBGM() {
			this.bgmId = AudioManager.I.IsPlayingBgm ? AudioManager.I.CurrentBgmName : string.Empty;
		}

		public virtual void Mask() {
			mainCamera.enabled = false;

			if (disableCanvases == null) {
				disableCanvases = new Stack<Canvas>();
			} else {
				disableCanvases.Clear();
			}

			// 最前面から無効化していくとCanvas.enableManyChildConatinerが正しく動かない為inversionを使用
			var canvases = Canvas.GetComponentsInChildren<Canvas>(true);
			// Only enabled canvases are disabled and recorded, so canvases that were already off
			// stay off after Unmask.
			foreach (var c in canvases.Reverse()) {
				if (!c.enabled)
					continue;

				c.enabled = false;
				disableCanvases.Push(c);
			}

			if (disableParticles == null) {
				disableParticles = new Stack<ParticleSystemRenderer>();
			} else {
				disableParticles.Clear();
			}
			var particles = Canvas.GetComponentsInChildren<ParticleSystemRenderer>(true);
			foreach (var p in particles) {
				if (!p.enabled)
					continue;

				p.enabled = false;
				disableParticles.Push(p);
			}
		}

		public virtual void Unmask() {
			mainCamera.enabled = true;

			// With no saved BGM, the music is stopped.
			if (!string.IsNullOrEmpty(bgmId)) {
				AudioManager.I.PlayBgm(bgmId);
			} else {
				AudioManager.I.StopBgm();
			}

			if (disableCanvases != null) {
				// Stack enumeration starts from the last push, so canvases come back in the order
				// GetComponentsInChildren returned them. Destroyed ones are skipped.
				foreach (Canvas c in disableCanvases) {
					if (c)
						c.enabled = true;
				}
				disableCanvases.Clear();
			}

			if (disableParticles != null) {
				foreach (ParticleSystemRenderer p in disableParticles) {
					if (p)
						p.enabled = true;
				}
				disableParticles.Clear();
			}
		}
	}

	public class SceneBase<TScene> : SceneBase {
		public static Intent CreateIntent(SceneOption option = SceneOption.None) {
			return new Intent(typeof(TScene), option);
		}

		public static void ChangeScene(SceneOption option = SceneOption.None) {
			var intent = CreateIntent(option);
			SceneManager.I.ChangeScene(intent);
		}
	}

	public class SceneBase<TScene, TArgument> : SceneBase {
		public override void Initialize(Intent intent) {
			base.Initialize(intent);

			// base.Initialize has already run the parameterless SceneStart. An Intent without an
			// argument of this type passes default(TArgument).
			var intentT = intent as Intent<TArgument>;
			SceneStart(intentT != null ? intentT.Argument : default(TArgument));
		}

		public virtual void SceneStart(TArgument argument) {
		}

		/// <summary>
		/// Optional lets callers omit the argument, which is then default(TArgument).
		/// </summary>
		public static Intent CreateIntent([Optional] TArgument argument, SceneOption option = SceneOption.None) {
			return new Intent<TArgument>(typeof(TScene), argument, option);
		}

		public static void ChangeScene([Optional] TArgument argument, SceneOption option = SceneOption.None) {
			var intent = CreateIntent(argument, option);
			SceneManager.I.ChangeScene(intent);
		}
	}
}

/*
 * Runs the story-scene playback screen. SceneStart stores the parameter, hides rewards and overlay
 * buttons, turns off camera filters, sets camera depths, the background colour and the full-screen
 * fade, and wires the buttons. It then hands the file to CharagekiManager and shows an error
 * dialog if the manager cannot start. Fast-forward state lives in the FastForwardStatus object
 * held by the parameter: Speed (0 to 2) picks auto-tap, skip at the X2 interval or skip at the X3
 * interval, and IsInProcess says whether that mode is running. The public methods let other code
 * toggle filters, rewards, the prompt and the overlay UI.
 */
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Charageki;
using Minerel.Charageki.Data;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;
using Minerel.Network;
using Minerel.Tutorial;

namespace Minerel.Scene
{
	[SceneManifest("CharagekiMain", IgnoreHistory = true)]
	public class CharagekiMainScene : SceneBase<CharagekiMainScene, CharagekiParameter>
	{
		/// <summary>
		/// The scene's main camera gets this depth, the effect camera 10 below and the UI camera 10
		/// above, giving -30, -20 and -10.
		/// </summary>
		private const int CameraDepthBase = -20;

		[SerializeField]
		public Camera EffectedCamera;

		[SerializeField]
		public Camera UICamera;

		[SerializeField]
		public Button ButtonScreenTap;

		[SerializeField]
		public Button ButtonAutoTap;

		[SerializeField]
		public GameObject ButtonAutoTapAnimation;

		[SerializeField]
		public Button ButtonAutoTapOff;

		[SerializeField]
		public Button ButtonFastForwardX1;

		[SerializeField]
		public Button ButtonFastForwardX2;

		[SerializeField]
		public Button ButtonFastForwardX3;

		[SerializeField]
		public Button ButtonLog;

		[SerializeField]
		public GameObject PromptAnimation;

		[SerializeField]
		public Material[] Materials;

		[SerializeField]
		public Material MaterialForBlur;

		[SerializeField]
		public CharagekiRewardManager rewardManager;

		[SerializeField]
		public Image ImageFadeFullScreen;

		/// <summary>
		/// After SceneStart this is the same object as SceneParameter.FastForward, so changes made
		/// here are written into the parameter.
		/// </summary>
		private FastForwardStatus fastForward;

		public CharagekiParameter SceneParameter { get; set; }

		public override void SceneStart(CharagekiParameter parameter)
		{
			SceneParameter = parameter;

			// 古い進捗のため、FastForwardが見つからないケースがありえる。
			if (SceneParameter.FastForward == null)
			{
				SceneParameter.FastForward = new FastForwardStatus();
			}
			fastForward = SceneParameter.FastForward;

			// Rewards and every overlay button start hidden; SetUIActive(true) later restores the
			// auto and log buttons.
			rewardManager.SceneParameter = SceneParameter;
			rewardManager.AllOff();
			this.SetUIActive(false);

			SetImageEffectsDisabled();
			InitializeCameraDepth();
			InitializeBgColor();
			InitializeImageFade();
			RegisterUiHandlers();

			// If the manager reports that it could not start, the error dialog's OK ends the
			// process through the manager.
			if (!CharagekiManager.I.FirstStepAtStart(this, parameter.File, parameter.DownloadEnabled, parameter.FinishCallback))
			{
				ChangeSceneOnError();
			}
		}

		/// <summary>
		/// The back key is ignored while this scene is shown.
		/// </summary>
		public override void SceneBackKeyDelegate()
		{
			// Do nothing.
		}

		#region OnStart

		/// <summary>
		/// Each speed button cycles Speed. If fast-forward was off, EnforceAutoMode switches it on
		/// at the new speed; otherwise the running mode is re-applied so the new speed takes
		/// effect. For example, with Speed 1 running, a tap gives Speed 2, which is re-applied as
		/// skip at the X3 interval.
		/// </summary>
		private void RegisterUiHandlers()
		{
			// A screen tap only raises a flag on the manager.
			ButtonScreenTap.OnOneClick(() => CharagekiManager.I.OnOneClick = true);

			ButtonFastForwardX1.OnOneClick(() =>
			{
				this.ChangeFastForwardSpeed();
				if (!this.EnforceAutoMode())
				{
					this.FastForward2AutoTapAndSkip();
				}
			});
			ButtonFastForwardX2.OnOneClick(() =>
			{
				this.ChangeFastForwardSpeed();
				if (!this.EnforceAutoMode())
				{
					this.FastForward2AutoTapAndSkip();
				}
			});
			ButtonFastForwardX3.OnOneClick(() =>
			{
				this.ChangeFastForwardSpeed();
				if (!this.EnforceAutoMode())
				{
					this.FastForward2AutoTapAndSkip();
				}
			});
			// ButtonAutoTap is visible only while fast-forward runs, so tapping it stops
			// fast-forward. ButtonAutoTapOff is visible only while stopped, so tapping it starts
			// fast-forward. Both handlers then swap which button is shown.
			ButtonAutoTap.OnOneClick(() =>
			{
				this.FastForward2AutoTapAndSkip(false);
				this.ToggleAutoTapButton();
			});
			ButtonAutoTapOff.OnOneClick(() =>
			{
				this.FastForward2AutoTapAndSkip(true);
				this.ToggleAutoTapButton();
			});
			ButtonLog.OnOneClick(() =>
			{
				// The log cannot open while fast-forward runs, because ButtonAutoTap is visible
				// only then.
				if (ButtonAutoTap.gameObject.activeSelf)
				{
					return;
				}

				DialogBase<CharagekiLogDialog, EpisodeLog>.Open(SceneParameter.Log);
			});
		}

		private void InitializeBgColor()
		{
			EffectedCamera.clearFlags = CameraClearFlags.SolidColor;
			EffectedCamera.backgroundColor = Color.black;
		}

		/// <summary>
		/// The fade image starts fully opaque, white or black per WhiteAtStart, and covers the
		/// screen until something changes its colour.
		/// </summary>
		private void InitializeImageFade()
		{
			this.ImageFadeFullScreen.gameObject.SetActive(true);
			if (this.SceneParameter.WhiteAtStart)
			{
				this.ImageFadeFullScreen.color = new Color(1f, 1f, 1f, 1f);
			}
			else
			{
				this.ImageFadeFullScreen.color = new Color(0f, 0f, 0f, 1f);
			}
		}

		#endregion

		#region Switch to Start of CharagekiManager

		/// <summary>
		/// Shows one of the running or stopped auto buttons, with the animation alongside the
		/// running one. The log button is interactable only while stopped. Does nothing while
		/// fastForward is unset.
		/// </summary>
		private void ToggleAutoTapButton()
		{
			if (this.fastForward == null)
			{
				return;
			}
			ButtonAutoTapAnimation.SetActive(this.fastForward.IsInProcess);
			ButtonAutoTap.gameObject.SetActive(this.fastForward.IsInProcess);

			ButtonAutoTapOff.gameObject.SetActive(!this.fastForward.IsInProcess);
			this.SetButtonLogEnabled(!this.fastForward.IsInProcess);
		}

		public void SetImageEffectsDisabled()
		{
			EffectedCamera.GetComponent<CameraFilterPack_Color_Blue>().enabled = false;
			EffectedCamera.GetComponent<CameraFilterPack_Color_GrayScale>().enabled = false;
			EffectedCamera.GetComponent<CameraFilterPack_Color_Green>().enabled = false;
			EffectedCamera.GetComponent<CameraFilterPack_Color_Invert>().enabled = false;
			EffectedCamera.GetComponent<CameraFilterPack_Color_Red>().enabled = false;
			EffectedCamera.GetComponent<CameraFilterPack_Color_Sepia>().enabled = false;
			EffectedCamera.GetComponent<CameraFilterPack_Blur_Bloom>().enabled = false;
		}

		/// <summary>
		/// Unknown target names change nothing. Blur and bloom values are applied only for the two
		/// targets that include the bloom filter, and are applied even when disabling.
		/// </summary>
		public void SetImageEffectEnabled(string target, bool value, float blur, float bloom)
		{
			switch (target)
			{
			case "Blue":
			{
				EffectedCamera.GetComponent<CameraFilterPack_Color_Blue>().enabled = value;
				break;
			}
			case "GrayScale":
			{
				EffectedCamera.GetComponent<CameraFilterPack_Color_GrayScale>().enabled = value;
				break;
			}
			case "Green":
			{
				EffectedCamera.GetComponent<CameraFilterPack_Color_Green>().enabled = value;
				break;
			}
			case "Invert":
			{
				EffectedCamera.GetComponent<CameraFilterPack_Color_Invert>().enabled = value;
				break;
			}
			case "Red":
			{
				EffectedCamera.GetComponent<CameraFilterPack_Color_Red>().enabled = value;
				break;
			}
			case "Sepia":
			{
				EffectedCamera.GetComponent<CameraFilterPack_Color_Sepia>().enabled = value;
				break;
			}
			case "BlurBloom":
			{
				EffectedCamera.GetComponent<CameraFilterPack_Blur_Bloom>().enabled = value;
				this.SetBlurEffectParameters(blur, bloom);
				break;
			}
			case "SepiaBlurBloom":
			{
				EffectedCamera.GetComponent<CameraFilterPack_Color_Sepia>().enabled = value;
				EffectedCamera.GetComponent<CameraFilterPack_Blur_Bloom>().enabled = value;
				this.SetBlurEffectParameters(blur, bloom);
				break;
			}
			}
		}

		/// <summary>
		/// Does nothing if the camera has no bloom component.
		/// </summary>
		public void SetBlurEffectParameters(float blur, float bloom)
		{
			var blurBloom = this.EffectedCamera.GetComponent<CameraFilterPack_Blur_Bloom>();

			if (blurBloom != null)
			{
				blurBloom.Blur = blur;
				blurBloom.Bloom = bloom;
			}
		}

		public void InactivateAllObjects()
		{
			rewardManager.AllOff();
		}

		#endregion

		#region Camera adjustment

		/// <summary>
		/// 現在いるシーンのカメラを参照して、Camera.depthを設定する。
		/// </summary>
		private void InitializeCameraDepth()
		{
			// Depths change only when the current scene has a main camera; otherwise all three
			// cameras keep their existing depths.
			var targetCamera = SceneManager.I.CurrentScene.MainCamera;
			if (targetCamera != null)
			{
				EffectedCamera.depth = CameraDepthBase - 10;
				targetCamera.depth = CameraDepthBase;
				UICamera.depth = CameraDepthBase + 10;
			}
		}

		#endregion

		#region Side effects from CharagekiManager

		/// <summary>
		/// Passes the current parameter again. Only when rewards exist does it enable manager input
		/// and show them.
		/// </summary>
		public void ShowRewards(bool value)
		{
			rewardManager.SceneParameter = this.SceneParameter;
			if (rewardManager.Exists())
			{
				CharagekiManager.I.SetInput(true);
				rewardManager.Show(value);
			}
		}

		/// <summary>
		/// Showing restores the auto buttons from IsInProcess, then forces the log button active
		/// and interactable when a log exists. This overrides the stopped-only rule applied by
		/// ToggleAutoTapButton. The prompt is hidden in both branches.
		/// </summary>
		public void SetUIActive(bool value)
		{
			if (value)
			{
				this.ToggleAutoTapButton();
				ButtonLog.gameObject.SetActive(true);
				this.SetButtonLogEnabled(true);
				PromptAnimation.SetActive(false);
			}
			else
			{
				ButtonAutoTap.gameObject.SetActive(false);
				ButtonAutoTapAnimation.SetActive(false);
				ButtonAutoTapOff.gameObject.SetActive(false);
				ButtonLog.gameObject.SetActive(false);
				PromptAnimation.SetActive(false);
			}
		}

		public void SetPromptActiveOnTheScene(bool value)
		{
			// While everything is being skipped, the prompt stays hidden whatever value is passed.
			if (CharagekiManager.I.SkipAllStatus)
			{
				PromptAnimation.SetActive(false);
				return;
			}
			PromptAnimation.SetActive(value);
		}

		/// <summary>
		/// Returns early before a parameter exists. Otherwise it keeps the button active, and with
		/// no log the button is never interactable.
		/// </summary>
		private void SetButtonLogEnabled(bool value)
		{
			if (this.SceneParameter == null)
			{
				return;
			}
			ButtonLog.gameObject.SetActive(true);
			if (this.SceneParameter.Log == null)
			{
				this.ButtonLog.interactable = false;
			}
			else
			{
				this.ButtonLog.interactable = value;
			}
		}

		private void ChangeSceneOnError()
		{
			DialogUtil.showOkDialog(
				Localize.I.Get("CharagekiScriptNotFoundTitle"),
				Localize.I.Get("CharagekiScriptNotFoundMessage"),
				() => CharagekiManager.I.InternalProcessEnd());
		}

		public void ResourceDownloadOnError()
		{
			DialogUtil.showOkDialog(
				Localize.I.Get("CharagekiDownloadErrorTitle"),
				Localize.I.Get("CharagekiDownloadErrorMessage"),
				() => CharagekiManager.I.InternalProcessEnd());
		}

		#endregion

		#region 継ぎ足しボタン周り関連

		/// <summary>
		/// Cycles 0 → 1 → 2 → 0: from 2 the increment gives 3, which wraps to 0. It then shows only
		/// the matching speed button.
		/// </summary>
		private void ChangeFastForwardSpeed()
		{
			if (fastForward == null)
			{
				return;
			}
			fastForward.Speed += 1;
			if (fastForward.Speed > 2)
			{
				fastForward.Speed = 0;
			}
			UpdateFastForwardSpeedButtons();
		}

		private void UpdateFastForwardSpeedButtons()
		{
			if (fastForward == null)
			{
				return;
			}

			// Speeds outside 0 to 2 leave the buttons as they were.
			switch (fastForward.Speed)
			{
				case 0:
					ButtonFastForwardX1.gameObject.SetActive(true);
					ButtonFastForwardX2.gameObject.SetActive(false);
					ButtonFastForwardX3.gameObject.SetActive(false);
					break;
				case 1:
					ButtonFastForwardX1.gameObject.SetActive(false);
					ButtonFastForwardX2.gameObject.SetActive(true);
					ButtonFastForwardX3.gameObject.SetActive(false);
					break;
				case 2:
					ButtonFastForwardX1.gameObject.SetActive(false);
					ButtonFastForwardX2.gameObject.SetActive(false);
					ButtonFastForwardX3.gameObject.SetActive(true);
					break;
			}
		}

		/// <summary>
		/// Stores the on/off flag, then picks the mode. Off clears both auto-tap and skip. On with
		/// Speed 0 auto-taps, and on with Speed 1 or 2 sets the X2 or X3 skip interval before
		/// enabling skip. Any other speed changes only the flag.
		/// </summary>
		private void FastForward2AutoTapAndSkip(bool value)
		{
			if (fastForward == null)
			{
				return;
			}
			fastForward.IsInProcess = value;

			if (!value)
			{
				EmulateAutoTap(false);
				EmulateSkip(false);
				return;
			}
			switch (fastForward.Speed)
			{
				case 0:
					EmulateAutoTap(true);
					EmulateSkip(false);
					break;
				case 1:
					EmulateAutoTap(false);
					CharagekiManager.I.SetSkipAllIntervalX2();
					EmulateSkip(true);
					break;
				case 2:
					EmulateAutoTap(false);
					CharagekiManager.I.SetSkipAllIntervalX3();
					EmulateSkip(true);
					break;
			}
		}

		/// <summary>
		/// Re-applies the stored on/off state, for example after Speed has changed.
		/// </summary>
		private void FastForward2AutoTapAndSkip()
		{
			if (fastForward == null)
			{
				return;
			}
			FastForward2AutoTapAndSkip(fastForward.IsInProcess);
		}

		private void EmulateAutoTap(bool value)
		{
			CharagekiManager.I.AutoTapStatus = value;
		}

		private void EmulateSkip(bool value)
		{
			// Sound effects and voice are stopped before skipping starts; turning skip off leaves
			// audio alone.
			if (value)
			{
				AudioManager.I.StopSe();
				AudioManager.I.StopVoice();
			}
			CharagekiManager.I.SkipAllStatus = value;
			CharagekiManager.DoSkipAll(value);
		}

		/// <summary>
		/// Restores the whole fast-forward state from the parameter: the mode, the visible speed
		/// button and the auto buttons.
		/// </summary>
		public void ApplyFastForward()
		{
			this.FastForward2AutoTapAndSkip();
			this.UpdateFastForwardSpeedButtons();
			this.ToggleAutoTapButton();
		}

		/// <summary>
		/// Returns true only when it had to switch fast-forward on and refresh the auto buttons.
		/// Returns false when fast-forward was already running or fastForward is unset, telling the
		/// caller to re-apply instead.
		/// </summary>
		private bool EnforceAutoMode()
		{
			if (fastForward == null)
			{
				return false;
			}
			if (!fastForward.IsInProcess)
			{
				this.FastForward2AutoTapAndSkip(true);
				this.ToggleAutoTapButton();
				return true;
			}
			return false;
		}

		#endregion
	}
}

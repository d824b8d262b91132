/*
 * Runs the login bonus screen. After the start animation and a voice line, it walks viewMode
 * forward through Nomal and Special, skipping any mode that has no bonus data in TempDataManager,
 * and activates the matching view. SceneStart checks the current component's IsFinished every
 * frame and advances when it turns true. Once the modes run out, the scene leaves through
 * SceneManager. Each mode change also captures the screen into a texture that GetCameraTexture2D
 * returns.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Minerel.Manager;
using System.Collections;
using System.Collections.Generic;

namespace Minerel.Scene
{
	[GUI.SceneManifest("LoginBonus", IgnoreHistory = true, LoadingScreenType = GUI.LoadingScreen.ScreenType.Transparent)]
	public class LoginBonusScene : GUI.SceneBase<LoginBonusScene>
	{
		/// <summary>
		/// Order matters: SetNextViewMode steps through the integer values, and MaxNum marks the
		/// end.
		/// </summary>
		public enum ViewMode
		{
			Start,
			Nomal,
			Special,
			MaxNum,
		}

		private ViewMode viewMode = ViewMode.Start;
		public ViewMode CurrentViewMode
			{
				get {
					return viewMode;
				}
			}

		private ILoginBonusComponent currentComponent;

		[SerializeField] private GameObject startAnimation;
		[SerializeField] private NomalLoginBonusView nomalView;
		[SerializeField] private SpecialLoginBonusView specialView;

		public override void  SceneBackKeyDelegate()
		{
		}

		private Texture2D  texture;
		
		/// <summary>
		/// One entry is picked at random and formatted as a three-digit voice name, for example 12
		/// gives "voice_012".
		/// </summary>
		private List<int> loginBonusVoicePattern = new List<int> {
			12, 13
		};

		private void Awake()
		{
			this.specialView.Init();
		}

		public override void SceneStart()
		{
			// コンポーネントのOnFinish待ち
			this.UpdateAsObservable()
				.Select(_ => currentComponent != null && currentComponent.IsFinished)
				.DistinctUntilChanged()
				.Subscribe(a => {
					if(a)
					{
						this.SetNextViewMode();

						Debug.Log(this.viewMode);
						if(this.viewMode == ViewMode.MaxNum)
						{
							GUI.SceneBase<MyPageScene, MyPageScene.Argument>.ChangeScene();
						}
						this.ChangeViewMode();
						
					}
				});
				
				this.StartAnimation();
		}

		private void PlayVoice()
		{
			int profileNum = 1;
			// Falls back to profile 1 when there is no mypage data.
			if(!Manager.Player.Mypage.IsNull()) { // マイページストア日本時でやられるため
				profileNum = Manager.Player.Mypage.Get.mypage.CharacterProfileId;
			}
			var voiceNumber = loginBonusVoicePattern[Random.Range(0, loginBonusVoicePattern.Count)];
			PersistentSingleton<AudioManager>.I.PlayVoiceProfile(profileNum,string.Format("voice_{0:D3}",voiceNumber));
		}
		
		private void StartAnimation()
		{
			this.startAnimation.SetActive(true);

			// Waits 20 update frames after showing the start animation before the first mode
			// change.
			Observable.TimerFrame(20, FrameCountType.Update).Subscribe(_ => {
				PlayVoice();
				SetNextViewMode();
				ChangeViewMode();
			}).AddTo(this);

		}

		private void SetNextViewMode()
		{
			// Moves at least one step and stops at the first mode with data, or at MaxNum. For
			// example, from Start with only special data, the loop skips Nomal and lands on
			// Special.
			while((int)viewMode < (int)ViewMode.MaxNum) {
				this.viewMode = (ViewMode)((int)this.viewMode + 1);
				if(hasBonusData()) break;
			}

			// With no remaining mode that has data, the scene goes back to the previous scene.
			if((int)viewMode >= (int)ViewMode.MaxNum) {
				PersistentSingleton<SceneManager>.I.ChangePrevious();
			}
			
		}

		private void ChangeViewMode()
		{
			if(this.currentComponent != null)
			{
				this.currentComponent.OnModeExit();
			}
			
			// Starts a screen capture that finishes at the end of the current frame.
			Observable.FromCoroutine(() => WaitEndFrameGetImage()).Subscribe(_ => {});
			
			// The view switch waits one frame. MaxNum falls to the default case, which keeps the
			// normal view as the current component.
			Observable.NextFrame().Subscribe(_ =>
			{
				switch(this.viewMode)
				{
					case ViewMode.Nomal:
						this.currentComponent = this.nomalView;
					   	this.nomalView.gameObject.SetActive(true);
						this.nomalView.StartAnimTrigger();
					    this.specialView.gameObject.SetActive(false);
						break;
					case ViewMode.Special:
						this.currentComponent = this.specialView;
					   	this.specialView.gameObject.SetActive(true);
						break;
					default:
						this.currentComponent = this.nomalView;
						break;
				}
			});
		}

		private bool hasBonusData()
		{
			// Without login bonus data every mode is skipped, so SetNextViewMode goes straight to
			// MaxNum.
			if(TempDataManager.LoginBonusData.LoginBonus == null)
			{
				return false;
			}

			switch(viewMode)
			{
				case ViewMode.Nomal:
					return TempDataManager.LoginBonusData.LoginBonus.HasNomalLoginBonus;
				case ViewMode.Special:
					return TempDataManager.LoginBonusData.LoginBonus.HasSpecialLoginBonus;
				default:
					return false;
			}
		}

		public void SetNomalViewActive(bool val)
		{
			this.nomalView.gameObject.SetActive(val);
		}
		
		public Texture2D GetCameraTexture2D()
		{
			return texture;
		}
		
		public IEnumerator WaitEndFrameGetImage()
		{
			yield return new WaitForEndOfFrame();
		
			// Reads the whole screen as RGB24 after rendering has finished, which is why the
			// capture waits for WaitForEndOfFrame.
			texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
			texture.Apply();
			
		}
	}
}

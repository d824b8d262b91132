/*
 * Runs the first-run tutorial as a chain of callbacks. Steps record progress with
 * TutorialManager.PassageCheckPoint, and SceneStart uses the saved progress to pick the entry
 * step. A fresh start goes: register user, optional skip dialog, manifest download, terms and
 * privacy, Part A asset download, opening movie, Part A match. Later entries play story scenes and
 * the tutorial gacha, or finish: name registration, bulk asset download, then MyPage.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Match;
using Minerel.Model;
using Minerel.Model.Master;
using Minerel.Network;
using Minerel.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Character = Minerel.Model.Character;

namespace Minerel.Scene
{
	[SceneManifest("Tutorial", ClearHistory = true, LoadingScreenType = LoadingScreen.ScreenType.Opaque)]
	public class TutorialScene : SceneBase<TutorialScene, TutorialScene.Argument>
	{
		public override void SceneStart(TutorialScene.Argument arg)
		{
			// The registration panel stays hidden until UpdateUserName shows it.
			this.registerPlayer.gameObject.SetActive(false);
			// A null argument means a fresh start. Awakening and MatchPartACompleted each resume
			// at their own step; any other progress restarts from StartTutorial.
			if (arg == null)
			{
				this.RegisterUser();
				return;
			}
			if (arg.progress == TutorialProgress.Awakening)
			{
				this.FinishTutorial();
				return;
			}
			if (arg.progress == TutorialProgress.MatchPartACompleted)
			{
				this.OpeningAnimation2();
				return;
			}
			this.StartTutorial();
		}

		/// <summary>
		/// Has an empty body, so the back key does nothing in this scene.
		/// </summary>
		public override void SceneBackKeyDelegate()
		{
		}

		private void RegisterUser()
		{
			NetworkManager.TaskListInfo taskListInfo = new NetworkManager.TaskListInfo(new List<ApiTask>
			{
				new RegisterTask(),
				new UserTask()
			});
			taskListInfo.OnSuccess += this.ShowTutorialSkipDialog;
			// The error dialog's button calls RegisterUser again, so registration is retried until
			// it succeeds.
			taskListInfo.OnError += delegate(NetworkManager.ErrorResponse response)
			{
				DialogUtil.showOkDialog(NonMonoSingleton<Localize>.I.Get("Error"), response.errorMessage, new Action(this.RegisterUser), NonMonoSingleton<Localize>.I.Get("Confirm"), true, false);
			};
			PersistentSingleton<NetworkManager>.I.Connect(taskListInfo);
		}

		private void UpdateUserName(Action finishCallback)
		{
			this.registerPlayer.gameObject.SetActive(true);
			this.registerPlayer.InitData(finishCallback);
		}

		private void ShowTutorialSkipDialog()
		{
			// Without EnableSkipTutorial the dialog is skipped and the tutorial starts. Choosing
			// skip marks the tutorial completed, asks for the player's name, and goes to
			// TitleScene.
			if (GameDefine.EnableSkipTutorial)
			{
				OkCancelDialog.Argument arg = new OkCancelDialog.Argument
				{
					title = NonMonoSingleton<Localize>.I.Get("DebugTutorialSkipHeader"),
					description = NonMonoSingleton<Localize>.I.Get("DebugTutorialSkipBody"),
					cancelButton = OkCancelDialog.ButtonParameter.Cancel(),
					okButton = new OkCancelDialog.ButtonParameter
					{
						color = OkCancelDialog.ButtonColor.Yellow,
						text = NonMonoSingleton<Localize>.I.Get("Confirm")
					}
				};
				DialogBase<OkCancelDialog, OkCancelDialog.Argument, bool>.OpenAsObservable(arg, false).Subscribe(delegate(bool result)
				{
					if (result)
					{
						PersistentSingleton<TutorialManager>.I.PassageCheckPoint(TutorialProgress.ProgressCompleted);
						TutorialData.SetTutorialFinished(true);
						this.UpdateUserName(delegate
						{
							SceneBase<TitleScene>.ChangeScene(SceneOption.None);
						});
						return;
					}
					this.StartTutorial();
				});
				return;
			}
			this.StartTutorial();
		}

		private void StartTutorial()
		{
			PersistentSingleton<TutorialManager>.I.PassageCheckPoint(TutorialProgress.DownloadCompleted);
			TutorialManager.SeedUser();
			// The transparent loading screen is shown while the manifest downloads. Tutorial data
			// is then set up and the terms dialog opens.
			using (LoadingScreen.Handler loadingHandler = PersistentSingleton<ModalScreenManager>.I.GetLoadingHandler())
			{
				loadingHandler.Show(LoadingScreen.ScreenType.Transparent);
				AssetBundleManager.DownloadManifest(delegate()
				{
					TutorialData.Init();
					this.SetTerms();
				}, null);
			}
		}

		/// <summary>
		/// Master data is downloaded and Master is reset before the given asset part downloads. The
		/// callback may be null.
		/// </summary>
		private void DownloadAsset(TutorialManager.DownloadPart assetPart, Action callback)
		{
			AssetBundleManager.DownloadMasterData(delegate()
			{
				Master.Reset();
				TutorialManager.StartAssetDownload(assetPart, delegate()
				{
					if (callback != null)
					{
						callback();
					}
				}, null);
			}, null, new LoadingScreen.ScreenType?(LoadingScreen.ScreenType.Transparent));
		}

		/// <summary>
		/// SetTerms and SetPrivacy reopen each other: closing the privacy dialog shows the terms
		/// again. Each passes its data through TempDataManager.DialogData.data, which must be set
		/// before Open.
		/// </summary>
		private void SetTerms()
		{
			GUI.TermsOfServiceDialog.TermsOfServiceData data = new GUI.TermsOfServiceDialog.TermsOfServiceData
			{
				OnAcceptCallback = delegate()
				{
					PersistentSingleton<TutorialManager>.I.PassageCheckPoint(TutorialProgress.TermsOfService);
					// After Part A finishes in the foreground, Part B starts downloading in the
					// background and the opening movie plays.
					this.DownloadAsset(TutorialManager.DownloadPart.PartA, delegate
					{
						TutorialManager.StartBackgroundDownload(TutorialManager.DownloadPart.PartB, null, null);
						this.bg.SetActive(false);
						this.OpeningAnimation1();
					});
				},
				OnPrivacyPolicyCallback = new Action(this.SetPrivacy)
			};
			TempDataManager.DialogData.data = data;
			DialogBase<GUI.TermsOfServiceDialog>.Open();
		}

		private void SetPrivacy()
		{
			PrivacyPolicyDialog.PrivacyPolicyData data = new PrivacyPolicyDialog.PrivacyPolicyData
			{
				OnCloseCallback = new Action(this.SetTerms)
			};
			TempDataManager.DialogData.data = data;
			DialogBase<PrivacyPolicyDialog>.Open();
		}

		private void OpeningAnimation1()
		{
			// Loaded additively; when the movie ends, the Part A match starts.
			SceneBase<TutorialOpeningScene, TutorialOpeningScene.Argument>.ChangeScene(new TutorialOpeningScene.Argument
			{
				OnSceneFinished = delegate()
				{
					TutorialScene.PartAGameScene();
				}
			}, SceneOption.Additive);
		}

		public static void PartAGameScene()
		{
			PersistentSingleton<TutorialManager>.I.PassageCheckPoint(TutorialProgress.MatchPartAStart);
			PlayerCharacter data = TutorialDedicatedData.Get<PlayerCharacter>(TutorialDedicatedData.Type.PlayerCharactersA);
			if (data == null)
			{
				Debug.LogError("json respons is null: PlayerCharactersA");
			}
			Minerel.Manager.Player.Character.Set(data);
			PlayerTeam data2 = TutorialDedicatedData.Get<PlayerTeam>(TutorialDedicatedData.Type.PlayerOrderA);
			if (data2 == null)
			{
				Debug.LogError("json respons is null: PlayerOrderA");
			}
			Minerel.Manager.Player.Team.Set(data2);
			CinderellaMatches data3 = TutorialDedicatedData.Get<CinderellaMatches>(TutorialDedicatedData.Type.PreviousMatchConfirmation1st);
			// Opens match confirmation for element 2 of the first previous-match confirmation
			// data, after loading the Part A characters and order.
			MatchTopView.TransitionToMatchConfirmation(data3.cinderellaMatches[2], 2, 0, false, false, Minerel.Match.VictoryCondition.Common.Type.OneWin, null);
		}

		/// <summary>
		/// Checkpoints MatchPartBStart_1, sets the Part B order and moves to the match top scene.
		/// </summary>
		public static void PartBGameScene()
		{
			PersistentSingleton<TutorialManager>.I.PassageCheckPoint(TutorialProgress.MatchPartBStart_1);
			TutorialScene.SetOrderPartB();
			MatchTopScene.ChangeScene(null);
		}

		public static void SetOrderPartB()
		{
			PlayerTeam data = TutorialDedicatedData.Get<PlayerTeam>(TutorialDedicatedData.Type.PlayerOrderB);
			Minerel.Manager.Player.Team.Set(data);
		}

		private void OpeningAnimation2()
		{
			PersistentSingleton<TutorialManager>.I.PassageCheckPoint(TutorialProgress.MatchPartACompleted);
			this.bg.SetActive(false);
			// The TutorialWhite loading screen covers the start of story 102 and is hidden on the
			// next Update frame. The handler is kept in a field for that hide call.
			this.tutorialLoadingScreenHandler = PersistentSingleton<ModalScreenManager>.I.GetLoadingHandler();
			if (this.tutorialLoadingScreenHandler != null)
			{
				this.tutorialLoadingScreenHandler.Show(LoadingScreen.ScreenType.TutorialWhite);
			}
			else
			{
				Debug.LogError("tutorialLoadingScreenHandler is null");
			}
			StoryListReward.Charageki.PlayWithWhiteIn(102, delegate()
			{
				PersistentSingleton<TutorialManager>.I.PassageCheckPoint(TutorialProgress.OpeningAnimation_2);
				// One second after the story ends, characters are recovered and then the tutorial
				// gacha starts. AddTo ties both timers to this component's lifetime.
				Observable.Timer(TimeSpan.FromSeconds(1.0)).Subscribe(delegate(long _)
				{
					PersistentSingleton<TutorialManager>.I.RecoveryCharacters(new Action(this.TutorialGacha));
				}).AddTo(this);
			});
			if (this.tutorialLoadingScreenHandler != null)
			{
				Observable.NextFrame(FrameCountType.Update).Subscribe(delegate(Unit _)
				{
					this.tutorialLoadingScreenHandler.Hide();
				}).AddTo(this);
				return;
			}
			Debug.LogError("tutorialLoadingScreenHandler is null");
		}

		public override void Unmask()
		{
			base.Unmask();
			// Stops the BGM when this scene is unmasked while saved progress is
			// OpeningAnimation_2.
			if (TutorialData.GetTurorialProgressEnum() == TutorialProgress.OpeningAnimation_2)
			{
				PersistentSingleton<AudioManager>.I.StopBgm();
			}
		}

		private void TutorialGacha()
		{
			PersistentSingleton<TutorialManager>.I.PassageCheckPoint(TutorialProgress.TutorialGatcha);
			this.bg.SetActive(true);
			PlayerTeam data = TutorialDedicatedData.Get<PlayerTeam>(TutorialDedicatedData.Type.PlayerOrderB);
			Minerel.Manager.Player.Team.Set(data);
			// Part B is moved to the foreground and awaited. The remaining assets then download in
			// the background, story 201 plays, and the gacha result scene shows TutorialManager's
			// GachaResult as its only character.
			TutorialManager.SwitchDownloadToForeground(TutorialManager.DownloadPart.PartB, delegate()
			{
				TutorialManager.StartBackgroundDownload(TutorialManager.DownloadPart.Remained, null, null);
				this.bg.SetActive(false);
				StoryListReward.Charageki.Play(201, delegate()
				{
					GachaTopScene.GotoResultScene(new GachaResultScene.Argument
					{
						characters = new List<Character>
						{
							PersistentSingleton<TutorialManager>.I.GachaResult
						},
						isTutorial = true
					});
				});
			}, null);
		}

		/// <summary>
		/// Final stage: story 202, BGM, and the Awakening checkpoint. After one second come name
		/// registration, a bulk asset download and MyPage. Completion is recorded only after the
		/// MyPage change is requested.
		/// </summary>
		private void FinishTutorial()
		{
			this.bg.SetActive(false);
			StoryListReward.Charageki.Play(202, delegate()
			{
				PersistentSingleton<AudioManager>.I.PlayBgm("bgm_003", true, false);
				PersistentSingleton<TutorialManager>.I.PassageCheckPoint(TutorialProgress.Awakening);
				Observable.Timer(TimeSpan.FromSeconds(1.0)).Subscribe(delegate(long _)
				{
					this.bg.SetActive(true);
					this.UpdateUserName(delegate
					{
						PersistentSingleton<TutorialManager>.I.PassageCheckPoint(TutorialProgress.PlayerDataRegistration);
						AssetBundleManager.BulkDownloadAssets(delegate
						{
							SceneBase<MyPageScene, MyPageScene.Argument>.ChangeScene(null, SceneOption.None);
							PersistentSingleton<TutorialManager>.I.PassageCheckPoint(TutorialProgress.ProgressCompleted);
							TutorialData.SetTutorialFinished(true);
						}, null, new LoadingScreen.ScreenType?(LoadingScreen.ScreenType.AssetDownload));
					});
				});
			});
		}

		[SerializeField]
		private RegisterPlayerData registerPlayer;

		[SerializeField]
		private GameObject bg;

		private LoadingScreen.Handler tutorialLoadingScreenHandler;

		public class Argument
		{
			public TutorialProgress progress;
		}
	}
}

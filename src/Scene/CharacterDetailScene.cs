/*
 * Shows one character's detail screen. SceneStart stores the argument, wires the buttons, then
 * fills the shared panels and opens the first tab. Tab changes go through SetViewMode, which calls
 * OnModeExit on the old ICharacterDetailComponent, keeps only the chosen tab's view active, fills
 * that view while its IsReady is false, and then calls OnModeEnter. The maximized view records the
 * tab it came from, and ResumeViewFromMaxmizedMode returns there. Shop display mode reuses the
 * screen but hides the management buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using ObservableExtensions = UniRx.ObservableExtensions;
using Observable = UniRx.Observable;
using Minerel.Charageki.Data;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
	[SceneManifest("CharacterDetail", LoadingScreenType = LoadingScreen.ScreenType.Transparent)]
    public class CharacterDetailScene : SceneBase<CharacterDetailScene, CharacterDetailScene.Argument>
	{
		/// <summary>
		/// SceneStart input; character must be non-null, since SetupButtons and SetupParameters
		/// dereference it without checking.
		/// </summary>
		public class Argument
		{
			public TabMode startTabMode { get; set; }
			public DisplayMode displayMode { get; set; }
			public Character character { get; set; }
		}

		public enum TabMode
		{
			Status,
			Skill,
			Cinderella,
			Maximized,
		}

		public enum DisplayMode
		{
			Normal = 0,
			ShopCharacter = 1,
		}

		private Argument sceneArgument;
		private TabMode viewMode;
		private ICharacterDetailComponent currentComponent;
		[SerializeField] private CharacterDetailStatus statusView;
		[SerializeField] private CharacterDetailSkill skillView;
		[SerializeField] private CharacterDetailCinderella cinderellaView;
		[SerializeField] private CharacterDetailMaximized maximizedView;
		[SerializeField] private ProfileDetail profileDetail;
		[SerializeField] private FielderDetail fielderDetail;
		[SerializeField] private PitcherDetail pitcherDetail;
		[SerializeField] private RarityDetail rarityDetail;
		[SerializeField] private CharacterDetailBackImage backImage;
		[SerializeField] private Button maximizeButton;
		[SerializeField] private Button characterDescriptionButton;
		[SerializeField] private GameObject disableCharacterDescriptionButton;
		[SerializeField] private OmniButton myPageFavoriteButton;
		[SerializeField] private GameObject disableFavoriteButton;
		[SerializeField] private OmniButton lockCharacterButton;
		[SerializeField] private Button replayScriptButton; // 初遭遇ストーリーを再生する
		[SerializeField] private OmniButton statusButton;
		[SerializeField] private OmniButton skillButton;
		[SerializeField] private OmniButton cinderellaButton;
		[SerializeField] private OmniButton statusSwitchButton;
		/// <summary>
		/// True while the pitcher panel is shown instead of the fielder panel; only
		/// SwitchStatusMode changes it.
		/// </summary>
		private bool isShowPitcherStatus;
		[SerializeField] public CharacterDetailAnim theAnimation;
		[SerializeField] private GameObject playerPossessionCharacterHeader;
		[SerializeField] private GameObject uiRoot;
		[SerializeField] private Button voiceButton;
		[SerializeField] private CharacterDetailVoice voice;
		public CharacterDetailScene() { }

		private static readonly List<int> HandlingErrorCodes = new List<int>()
		{
			110000
		};

		public override void SceneStart(Argument argument)
		{
			// With no argument nothing is wired or filled, and the serialized objects keep their
			// defaults.
			if (argument == null)
			{
				return;
			}
			sceneArgument = argument;
			SetupButtons();
			SetupParameters();
		}

		public override void SceneBackKeyDelegate()
		{
			// In the maximized view the back key does nothing, so the scene cannot be closed from
			// there.
			if (viewMode == TabMode.Maximized)
			{
				return;
			}
			base.SceneBackKeyDelegate();
		}

		private void SetupButtons()
		{
			characterDescriptionButton.OnOneClick(() =>
			{
				GuideDialog.Open(string.Format("help/-1/11/{0}", sceneArgument.character.CharacterProfileId + 2));
			});

			// The confirmation opens only when mypage data is loaded and this character is not
			// already the mypage character.
			myPageFavoriteButton.OnClickUp(() =>
			{
				if (Player.Mypage.IsNull() || Player.Mypage.Get.mypage.playerMypageCharacterId == sceneArgument.character.CharacterMaster.id)
				{
					return;
				}
				MyPageFavoriteSettingConfirmDialog.Open(sceneArgument.character);
			});

			// Reads the mypage character id every frame. DistinctUntilChanged passes only the
			// first value and later changes, so the favorite button refreshes whenever the id
			// changes. The subscription ends with this game object.
			this.UpdateAsObservable()
				.Where(_ => !Player.Mypage.IsNull())
				.Select(_ => Player.Mypage.Get.mypage.playerMypageCharacterId)
				.DistinctUntilChanged()
				.Subscribe(_ =>
				{
					SetMypageFavoriteState();
				})
				.AddTo(gameObject);

			lockCharacterButton.OnClickUp(() =>
			{
				if (sceneArgument.character == null)
				{
					return;
				}
				CharactersFavoriteTask api = new CharactersFavoriteTask();
				// Sends the opposite of the current flag: a favorited character goes into
				// UnFavorites and any other into Favorites, so each click asks to toggle the lock.
				if (sceneArgument.character.favorite)
				{
					api.Param.UnFavorites.Add(sceneArgument.character.id);
				}
				else
				{
					api.Param.Favorites.Add(sceneArgument.character.id);
				}

				var taskListInfo = new NetworkManager.TaskListInfo(api);
				// On success the toggle is redrawn from character.favorite, and the character is
				// stored in TempDataManager.
				taskListInfo.OnSuccess += () =>
				{
					SetCharacterLockState();
					TempDataManager.CharacterDetailData.character = sceneArgument.character;
				};
				taskListInfo.OnError += response =>
                {
	                NetworkManager.ShowApiErrorDialog(response, HandlingErrorCodes);
                };
				PersistentSingleton<NetworkManager>.I.Connect(taskListInfo);
			});

			maximizeButton.OnOneClick(() =>
			{
				// Switches to Maximized only after the out animation finishes; with no animation
				// component the button does nothing.
				if (theAnimation != null)
				{
					theAnimation.AnimationOut(() => SetViewMode(TabMode.Maximized));
				}
			});

			SetupEpisodeButton(sceneArgument.character.CharacterMaster);

			statusButton.OnClickUp(() => SetViewMode(TabMode.Status));
			skillButton.OnClickUp(() => SetViewMode(TabMode.Skill));
			cinderellaButton.OnClickUp(() => SetViewMode(TabMode.Cinderella));
			statusSwitchButton.OnClickUp(() =>
			{
				if (sceneArgument.character.IsPitcher())
				{
					SwitchStatusMode(!isShowPitcherStatus);
				}
			});
			voiceButton.OnClickAsObservable().Subscribe(_ => voice.PlayVoice(sceneArgument.character.CharacterMaster));
		}

		private void SetupEpisodeButton(Model.Master.Character character)
		{
			// When the master has no first-encounter episode, the replay button is hidden, a
			// warning is logged, and no click handler is registered.
			var episodeId = character.firstTimeEncounterEpisodeId;
			var episodeMaster = Master.Episode.Get(episodeId);
			replayScriptButton.gameObject.SetActive(episodeMaster != null);
			if (episodeMaster == null)
			{
				Debug.LogWarningFormat("初遭遇エピソードがありません。 episodeId = {0}", episodeId);
				return;
			}

			// 初遭遇ストーリーを読む
			replayScriptButton.OnOneClick(delegate()
			{
				var text = OkCancelDialog.ShowSimpleDialog(
					NonMonoSingleton<Localize>.I.Get("PlayFirstTimeEncounterEpisodeTitle"),
					NonMonoSingleton<Localize>.I.Get("PlayFirstTimeEncounterEpisodeText")
				);
				// Only a confirmed dialog starts the story: it loads the episode's script file at
				// its start label in an additive scene.
				text.Where((bool r) => r == true).Subscribe(delegate(bool _)
				{
					var data = new CharagekiParameter
					{
						File = episodeMaster.scriptName,
						Label = episodeMaster.startLabel
					};
					CharagekiMainScene.ChangeScene(data, GUI.SceneOption.Additive);
				});
			});
		}

		private void SetupParameters()
		{
			// The fielder and pitcher panels both get data; SwitchStatusMode then decides which
			// one is visible.
			var character = sceneArgument.character;
			backImage.Set(character.CharacterMaster, false);

			profileDetail.Set(character, sceneArgument.displayMode == DisplayMode.ShopCharacter);
			rarityDetail.Set(character);
			fielderDetail.Set(character);
			pitcherDetail.Set(character);
			statusView.Set(character);

			viewMode = TabMode.Skill;
			// currentComponent must be non-null before the first SetViewMode, which calls
			// OnModeExit on it. The Skill tab is then entered and filled.
			currentComponent = statusView;
			SetViewMode(viewMode);
			SwitchButtonMode(viewMode);
			// Pitchers start on the pitcher panel; other characters start on the fielder panel.
			SwitchStatusMode(character.IsPitcher());
			SetCharacterLockState();
			SetMypageFavoriteState();
			statusSwitchButton.gameObject.SetActive(character.IsPitcher());

			// Runs after SetupButtons, so shop mode also hides the replay button that
			// SetupEpisodeButton may have shown.
			switch(sceneArgument.displayMode)
			{
				case DisplayMode.ShopCharacter:
					characterDescriptionButton.gameObject.SetActive(false);
					disableCharacterDescriptionButton.gameObject.SetActive(false);
					myPageFavoriteButton.gameObject.SetActive(false);
					disableFavoriteButton.gameObject.SetActive(false);
					lockCharacterButton.gameObject.SetActive(false);
					maximizeButton.gameObject.SetActive(false);
					replayScriptButton.gameObject.SetActive(false);
					break;
				default:
					// The favorite toggle is set from canBeMypageCharacter, and the disabled
					// description object appears only for characters that cannot be mypage
					// characters.
					myPageFavoriteButton.SwitchToggle(character.CharacterMaster.canBeMypageCharacter);
					disableCharacterDescriptionButton.gameObject.SetActive(!character.CharacterMaster.canBeMypageCharacter);
					break;
			}

			if (theAnimation != null)
			{
				theAnimation.AnimationInit(character.characterId, null);
			}
		}

		private void SwitchStatusMode(bool isPitcherMode)
		{
			isShowPitcherStatus = isPitcherMode;
			fielderDetail.gameObject.SetActive(!isShowPitcherStatus);
			pitcherDetail.gameObject.SetActive(isShowPitcherStatus);
		}

		private void SwitchButtonMode(TabMode nextMode)
		{
			// Highlights the tab that matches viewMode; in Maximized none of the three is on.
			statusButton.SwitchToggle(viewMode == TabMode.Status);
			skillButton.SwitchToggle(viewMode == TabMode.Skill);
			cinderellaButton.SwitchToggle(viewMode == TabMode.Cinderella);
		}

		private void SetMypageFavoriteState()
		{
			switch(sceneArgument.displayMode)
			{
				case DisplayMode.ShopCharacter:
					myPageFavoriteButton.gameObject.SetActive(false);
					disableFavoriteButton.SetActive(false);
					break;
				default:
					if (sceneArgument.character.CharacterMaster.canBeMypageCharacter)
					{
						// On only when mypage data is loaded and another character is the current
						// choice. For example, a current id equal to this character's master id
						// turns the toggle off.
						myPageFavoriteButton.SwitchToggle(!Player.Mypage.IsNull() && Player.Mypage.Get.mypage.playerMypageCharacterId != sceneArgument.character.CharacterMaster.id);
					}
					else
					{
						// Characters that cannot be mypage characters swap the button for its
						// disabled placeholder.
						myPageFavoriteButton.gameObject.SetActive(false);
						disableFavoriteButton.SetActive(true);
					}
					break;
			}
		}

		private void SetCharacterLockState()
		{
			lockCharacterButton.SwitchToggle(sceneArgument.character.favorite);
		}


		public void SetViewMode(TabMode nextMode)
		{
			// The old view is left before it is replaced. Status and any unlisted value map to
			// statusView.
			currentComponent.OnModeExit();
			var prevMode = viewMode;
			viewMode = nextMode;
			switch (viewMode)
			{
				case TabMode.Skill:
					currentComponent = skillView;
					break;
				case TabMode.Cinderella:
					currentComponent = cinderellaView;
					break;
				case TabMode.Maximized:
					currentComponent = maximizedView;
					break;
				default:
					currentComponent = statusView;
					break;
			}

			// Only the view whose mode equals viewMode stays active.
			statusView.gameObject.SetActive(viewMode == TabMode.Status);
			skillView.gameObject.SetActive(viewMode == TabMode.Skill);
			cinderellaView.gameObject.SetActive(viewMode == TabMode.Cinderella);
			maximizedView.gameObject.SetActive(viewMode == TabMode.Maximized);

			// A view is filled with the character only while IsReady is false. Skill and Status
			// set IsReady in their Set, so later visits reuse the filled view.
			if (!currentComponent.IsReady)
			{
				currentComponent.Set(sceneArgument.character);
			}
			// The tab buttons keep their state while maximized. Instead, the maximized view stores
			// the previous tab; for example, going from Skill to Maximized sets ResumeMode to
			// Skill.
			if (viewMode != TabMode.Maximized)
			{
				SwitchButtonMode(viewMode);
			}
			else
			{
				maximizedView.ResumeMode = prevMode;
			}

			currentComponent.OnModeEnter();
		}

		public void ResumeViewFromMaxmizedMode(TabMode resumeMode)
		{
			SetViewMode(resumeMode);
		}

		/// <summary>
		/// With showMenu false the shop variant opens. Every call puts TabMode.Status in the
		/// argument and loads the scene additively.
		/// </summary>
		public static void ChangeScene(Character character, bool showMenu = true)
		{
			CharacterDetailScene.Argument arg = new CharacterDetailScene.Argument()
			{
				character = character,
				displayMode = showMenu ? DisplayMode.Normal : DisplayMode.ShopCharacter,
				startTabMode = TabMode.Status,
			};

			CharacterDetailScene.ChangeScene(arg, SceneOption.Additive);
		}
	}
}

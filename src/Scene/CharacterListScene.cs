/*
 * Shows the player's characters in a filterable, sortable grid whose footer, title and click
 * handling depend on a view mode. SceneStart builds the filter conditions and wires the header and
 * position buttons, plus two per-frame observers: one applies favorite changes made on the detail
 * screen, the other rebuilds the grid whenever characterList becomes a different list. LateInit
 * waits a frame, plays the intro animation and requests characters, order and user data, then
 * filters, sorts and enters the start mode. A mode change plays an out animation; its OnFinish
 * handler swaps the footer and plays the in animation. A stack of earlier modes drives back
 * navigation, and isSettingViewMode blocks input while a change is under way.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

using Minerel;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using Minerel.GUI;
using Minerel.Scene.CharacterList;
using TeamCharacter = Minerel.Model.TeamCharacter;
using Character = Minerel.Model.Character;

namespace Minerel.Scene
{
	[SceneManifest("CharacterList",LoadingScreenType=LoadingScreen.ScreenType.Transparent)]
	public class CharacterListScene : SceneBase<CharacterListScene, CharacterListScene.Argument>
	{
		/// <summary>
		/// Display modes cycled by the header switch button; flipModeIndex wraps modulo the six
		/// entries, so after SuccessShopCard2 (index 5) the next press gives (5+1)%6 = 0, Normal.
		/// </summary>
		private static List<CharacterStatusList.Mode> flipModes = new List<CharacterStatusList.Mode>()
		{
			CharacterStatusList.Mode.Normal , 
			CharacterStatusList.Mode.Status ,
			CharacterStatusList.Mode.SkillGrade ,
			CharacterStatusList.Mode.SuccessCard ,
			CharacterStatusList.Mode.SuccessShopCard1,
			CharacterStatusList.Mode.SuccessShopCard2
		};

		/// <summary>
		/// Localization keys for the header title; SetViewMode indexes this map directly, so
		/// ViewMode.None, which has no entry, must never be passed to it or the indexer throws
		/// KeyNotFoundException.
		/// </summary>
		private Dictionary<ViewMode, string> viewModeTitles
			= new Dictionary<ViewMode, string>()
		{
			{ ViewMode.Default, "CharaListTitle" },
			{ ViewMode.Sell, "CharaSellTitle" },
			{ ViewMode.Lock, "CharaLockTitle" },
			{ ViewMode.Levelup, "CharaLevelupTitle" },
			{ ViewMode.LevelupCharacterSelect, "CharaLevelupCharacterSelectTitle" },
			{ ViewMode.AwakeningCharacterSelect, "AwakeningCharacterSelectTitle" },
			{ ViewMode.AwakeningMaterialSelect, "AwakeningMaterialSelectTitle" },
			{ ViewMode.Talent, "CharacterTalentTitleForList" },
		};

		/// <summary>
		/// Pairs the clickable Button with the OmniButton whose toggle state shows which position
		/// filter is selected.
		/// </summary>
		[Serializable]
		public struct ToggleButton
		{
			public Button button;
			public OmniButton omniButton;
		}

		/// <summary>
		/// Every value except None has its own footer and title in SetViewMode.
		/// </summary>
		public enum ViewMode
		{
			Default,
			Sell,
			Lock,
			Levelup,
			LevelupCharacterSelect,
			AwakeningCharacterSelect,
			AwakeningMaterialSelect,
			Talent,
			None,
		}

		[SerializeField] private ToggleButton allButton;
		[SerializeField] private ToggleButton pitcherButton;
		[SerializeField] private ToggleButton catcherButton;
		[SerializeField] private ToggleButton infielderButton;
		[SerializeField] private ToggleButton outfielderButton;
		[SerializeField] private GameObject characterListPrefab;
		[SerializeField] private GridViewControllerForCharaList gridViewController;
		[SerializeField] private Text characterNumText;
		[SerializeField] private Text emptyAlertText;
		[SerializeField] private CommonHeader commonHeader;

		// Common
		private Action specialCommonBackAction;

		// シーンごとにlockFlagの更新方法が異なるためデリゲートを用意する
		// RegisterUpdateLockFlagActionで外部から代入する。
		private Action updateLockFlagAction;
		
		/// <summary>
		/// Display mode given to each node as SetCharacterInfo lays it out; the switch button
		/// updates it after changing the existing nodes.
		/// </summary>
		private CharacterStatusList.Mode statusMode;
		private int flipModeIndex;

		/// <summary>
		/// Replaced, never edited in place, by OnChangeCondition; the rebuild observer compares
		/// references with DistinctUntilChanged, so only a newly assigned list repopulates the
		/// grid.
		/// </summary>
		private List<Character> characterList;

		private Scene.CharacterList.Conditions currentCondition;
		/// <summary>
		/// True while the All filter is selected; the All button ignores clicks in this state and
		/// position buttons clear it.
		/// </summary>
		private bool isAllButtonActive;

		private ViewMode viewmode;

		[SerializeField] ListModeFooter listModeFooter;
		[SerializeField] SellModeFooter sellModeFooter;
		[SerializeField] LockModeFooter lockModeFooter;
		[SerializeField] LevelupModeFooter levelupModeFooter;
		[SerializeField] LevelupCharacterSelectModeFooter levelupCharacterSelectModeFooter;
		[SerializeField] CharacterAwakeningModeFooter characterAwakeningModeFooter;
		[SerializeField] AwakeningMaterialSelectModeFooter awakeningMaterialSelectModeFooter;
		[SerializeField] TalentCharacterSelectModeFooter talentCharacterSelectModeFooter;

		/// <summary>
		/// Footer that receives item clicks and list-change notifications; SetViewMode calls
		/// OnModeExit on it before replacing it.
		/// </summary>
		private ICharacterListViewFooter currentFooter;
		[SerializeField] private AnimCollector objAnimated;

		/// <summary>
		/// Modes to return to on back; SetViewModeAnimated pushes the mode being left and
		/// SceneBackKeyDelegate pops it.
		/// </summary>
		Stack<ViewMode> viewModeStack = 
			new Stack<ViewMode>();
		

		
		public GridViewControllerForCharaList GetGridViewController()
		{
			return gridViewController;
		}

		public void RegisterSpecialCommonBackAction(Action action)
		{
			specialCommonBackAction = action;
		}
		
		public void RegisterUpdateLockFlagAction(Action action)
		{
			updateLockFlagAction = action;
		}

		/// <summary>
		/// Mode that AnimationOut stores and the objAnimated.OnFinish handler switches to once the
		/// out animation ends.
		/// </summary>
		private ViewMode cacheNextMode;
		private Argument arg;

		public class Argument
		{
			public ViewMode mode;
			public LevelupCharacterSelectModeFooter.Argument levelup;
			public AwakeningMaterialSelectModeFooter.Argument awakening;
		}

		public List<Character> GetCharacterList()
		{
			return characterList;
		}

		public ViewMode GetCurrentViewMode()
		{
			return viewmode;
		}

		public Argument GetArg { get { return arg; } }

		public static void ChangeScene(ViewMode mode)
		{
			var arg = new Argument() {
				mode = mode,
			};
			ChangeScene(arg);
		}

		/// <summary>
		/// Opens the scene in LevelupCharacterSelect with the base and material ids the footer
		/// starts from.
		/// </summary>
		public static void ChangeLevelupMaterial(
			ulong baseCharacterId,
			List<ulong> stuffCharacterIds)
		{
			var arg = new Argument() {
				mode = ViewMode.LevelupCharacterSelect,
				levelup = new LevelupCharacterSelectModeFooter.Argument() {
					baseCharacterId = baseCharacterId,
					stuffCharacterIds = stuffCharacterIds
				}
			};
			ChangeScene(arg);
		}

		/// <summary>
		/// Opens the scene in AwakeningMaterialSelect for one requirement of the base character,
		/// carrying the materials already chosen.
		/// </summary>
		public static void ChangeAwakeningMaterial(
			ulong baseCharacterId,
			int requirementId,
			AwakeningMaterialSelectModeFooter.Selected req)
		{
			var arg = new Argument() {
				mode = ViewMode.AwakeningMaterialSelect,
				awakening = new AwakeningMaterialSelectModeFooter.Argument() {
					baseCharacterId = baseCharacterId,
					requirementId = requirementId,
					awakeningMaterials = req,
				}
			};
			ChangeScene(arg);
		}

		/// <summary>
		/// Modes entered from the character menu return straight to CharacterMenuScene whatever the
		/// stack holds; other modes pop the stack, and an empty stack leaves for the previous
		/// scene.
		/// </summary>
		public override void SceneBackKeyDelegate()
		{
			if (IsPreviousSceneCharacterMenu(viewmode)) {
				SceneBase<CharacterMenuScene>.ChangeScene();
				return;
			}

			if (viewModeStack.Count == 0) {
				SceneManager.I.ChangePrevious();
				return;
			}
			SetViewModeAnimated(viewModeStack.Pop(), isBack: true);
		}

		public override void SceneStart(Argument arg)
		{
			this.arg = arg;
			//condition
			currentCondition = new Scene.CharacterList.Conditions(Conditions.ConditionType.MYPAGE);
			// save: false keeps the start-up sort direction from being written back to prefs.
			SetDesc(currentCondition.Desc, save: false);

			// position filter
			InitPositionGroupButton(currentCondition);

			UpdateCharacterNum();

			flipModeIndex = 0;
			statusMode  = flipModes[flipModeIndex];

			// Set before any SetViewMode call, because SetViewMode first calls OnModeExit on the
			// current footer.
			currentFooter = listModeFooter;
			// Sets viewmode and cacheNextMode to the same value, so the OnFinish handler does
			// nothing after the intro animation.
			SetupStartViewMode(arg.mode);

			// ステータス登録された情報に更新
			this.UpdateAsObservable()
				.Where(_ => TempDataManager.CharacterDetailData.character != null)
				.Select(_ => TempDataManager.CharacterDetailData.character)
				.Subscribe(a => {

				// Runs each frame while the detail screen has left a character in TempDataManager;
				// every path clears it, so each change is applied once. A character not in the
				// grid is simply discarded.
				var status = gridViewController.FindCharacterListStatus (a.id);
				if (status == null) {
					TempDataManager.CharacterDetailData.Clear ();
					return;
				}
					// 強化所以外でオーダーリング一のキャラはロックしない
				var order_character_ids = Player.Team.Get.order.characters
					.Select (orderCharacter => orderCharacter.id).ToList ();

				// Characters in the batting order keep their state except in Lock and Default
				// modes, so they are not locked by the favorite flag in selection modes.
				if (order_character_ids.Contains (status.Chara.id) 
					&& viewmode != ViewMode.Lock
					&& viewmode != ViewMode.Default) {
					TempDataManager.CharacterDetailData.Clear ();
					return;
				}
				// 以下はロックされてもプレイヤーにとって違和感を覚えることはないため処理を実行
				status.Chara.favorite = a.favorite;

					if (viewmode == ViewMode.Lock) {
					lockModeFooter.UpdateFavoriteState (status.Chara.id, status.Chara.favorite);
				}
				// Recomputed after favorite changes because the grid's lock rule reads the
				// character's favorite flag.
				status.IsLocked = gridViewController.IsLock (status.Chara);
				// ロックならそのままお気に入り反映
				if (viewmode == ViewMode.LevelupCharacterSelect ||
				    viewmode == ViewMode.Sell ||
				    viewmode == ViewMode.Lock) {
					// In these selection modes the grid node's lock display follows the new
					// favorite flag at once.
					gridViewController.UpdateSpecificCharacterLock (status.Chara.id, status.Chara.favorite);
				}

				if (updateLockFlagAction != null)
					updateLockFlagAction ();
				TempDataManager.CharacterDetailData.Clear();
			});

			// The grid, count text and empty alert stay hidden until the first list arrives from
			// the rebuild observer.
			this.gridViewController.gameObject.SetActive(false);

			objAnimated.SetVisibility(false);

			emptyAlertText.gameObject.SetActive(false);
			characterNumText.gameObject.SetActive(false);

			//リストのコンテンツが差し変わったときのイベント
			this.UpdateAsObservable()
				.Where(_ => characterList != null && !requesting) //リストの初期化を行ったら初回発火。
				.Select(_ => characterList)
				.DistinctUntilChanged()
				.Subscribe(_ =>
					{
						
						// Fires once per new list once the request has finished; the footer is
						// told the change started before the grid is refilled and ended after, and
						// an empty list shows the alert.
						gridViewController.gameObject.SetActive(true);
						gridViewController.Refresh();

						currentFooter.OnCharacterListChangeStarted();

						emptyAlertText.gameObject.SetActive(characterList.Count == 0);

						// The grid callbacks are assigned again on every rebuild and route through
						// this scene.
						gridViewController.SetCharacterInfo =
							(chara, rect) => SetCharacterInfo(chara, rect);

						gridViewController.OnNodeButtonClicked =
							(charaItem) => {
							// Clicks during a mode transition are dropped so the old footer never
							// handles them.
							if (isSettingViewMode) {
								return;
							}
							OnItemSelected(charaItem);
						};

						gridViewController.SetCharacterList(characterList);
						gridViewController.SetInitNodes();

						currentFooter.OnCharacterListChangeEnded();
						characterNumText.gameObject.SetActive(true);
					});
			// 全てボタン
			allButton.button.OnOneClick(() =>
			{
					// Pressing All while it is already active does nothing, so All cannot be
					// toggled off by itself.
					if (isAllButtonActive) {
						return;
					}
					if (isSettingViewMode) {
						return;
					}
				SetAllButtonActive(!isAllButtonActive);
				OnChangeCondition(currentCondition);
			});

			// ピッチャー
			pitcherButton.button.OnOneClick(() =>
			{
					if (isSettingViewMode) {
						return;
					}
				// Selects one position group, replacing All or any other group, then reapplies the
				// whole condition.
				SwitchPositionGroupFilter(Position.Group.Pitcher);
				OnChangeCondition(currentCondition);
			});
			// キャッチャー
			catcherButton.button.OnOneClick(() =>
			{
					if (isSettingViewMode) {
						return;
					}
				SwitchPositionGroupFilter(Position.Group.Catcher);
				OnChangeCondition(currentCondition);
			});
			// 内野
			infielderButton.button.OnOneClick(() =>
			{
					if (isSettingViewMode) {
						return;
					}
				SwitchPositionGroupFilter(Position.Group.Infielder);
				OnChangeCondition(currentCondition);
			});
			// 外野
			outfielderButton.button.OnOneClick(() =>
			{
					if (isSettingViewMode) {
						return;
					}
				SwitchPositionGroupFilter(Position.Group.Outfielder);
				OnChangeCondition(currentCondition);
			});


			// データ表示切り替えボタン
			commonHeader.SwitchButton.OnOneClick(() =>
			{
					if (isSettingViewMode) {
						return;
					}
				// 全ノード格納
				var _nodes = gridViewController.transform.GetComponentsInChildren<CharacterListItemRectangular>();

				// Worked example: from Status (index 1) the next press sets index 2, SkillGrade.
				flipModeIndex = (flipModeIndex + 1) % flipModes.Count;
				var nextMode = flipModes[flipModeIndex];
					// 全ノードの実行メソッド
				foreach (var node in _nodes) {
					node.SetMode (nextMode, animation: true);
					node.SetStatusOnCharacterListScene (nextMode);
					node.ShowLevel (nextMode == CharacterStatusList.Mode.Normal);
				}
				statusMode = nextMode;
			});

			// 指定条件でソート
			commonHeader.SortButton.OnOneClick(() =>
			{
					if (isSettingViewMode) {
						return;
					}
				// Flips the sort direction and saves it, unlike the start-up call.
				SetDesc(desc: !currentCondition.Desc, save: true);
				OnChangeCondition(currentCondition);
			});

			// もっと見るボタン
			commonHeader.FilteringButton.Button.OnOneClick(() =>
			{
					if (isSettingViewMode) {
						return;
					}
				// A null result leaves the current condition in place.
				CharacterSortDialog.OpenAsObservable()
					.Subscribe(result =>
 					{
						// キャンセル時とか
						if (result != null)
							OnChangeCondition(result);
					});
			});

			// 戻るボタンを上書き
			commonHeader.CommonBackButton.OverrideBackButtonEvent = () =>
			{
					if (isSettingViewMode) {
						return;
					}
				// The registered special action runs before the normal back handling, which still
				// happens afterwards.
				if (specialCommonBackAction != null) {
					specialCommonBackAction();
				}
				// CommonBackButtonを押されたらキー入力と同じ動作
				SceneBackKeyDelegate();
			};

			// Fires after every objAnimated play; only after the out animation does viewmode
			// differ from cacheNextMode, so the switch and the in animation run once per change.
			objAnimated.OnFinish += () =>
			{
				if (viewmode != cacheNextMode) {
					SetViewMode(cacheNextMode);
					AnimationIn ();
				}
			};

			// Data loading waits for the end of the frame, after the setup above.
			StartCoroutine(LateInit());
		}

		private IEnumerator LateInit()
		{
			yield return new WaitForEndOfFrame();

			// Shown only now, after the grid was hidden in SceneStart.
			objAnimated.SetVisibility(true);

			AnimationIn();

			// Waits until the three API tasks succeed; requesting also holds back the rebuild
			// observer.
			yield return Request();

			// リクエストが終わったらここで更新をかける
			OnChangeCondition(currentCondition);
			// Enters the start mode: OnModeExit runs on the list footer set in SceneStart, then
			// the chosen footer is entered.
			SetViewMode(viewmode);
		}

		bool requesting;

		IEnumerator Request()
		{
			// Cleared only by the OnSuccess handler, which ends the WaitWhile returned below.
			requesting = true;
			var tasks = new List<ApiTask>();
			tasks.Add(new CharactersTask());
			tasks.Add(new OrderTask());
			tasks.Add(new UserTask());//ユーザー情報も飛ばしておく。これでキャラクター一覧画面常にキャラクター情報とユーザー情報が同時にlcial更新される
			var taskListInfo = new NetworkManager.TaskListInfo(tasks);
			taskListInfo.OnSuccess += () => requesting = false;

			PersistentSingleton<NetworkManager>.I.Connect(taskListInfo);

			return new WaitWhile(() => requesting);
		}

		/// <summary>
		/// With All selected every character counts; otherwise only those in the selected position
		/// group.
		/// </summary>
		public void UpdateCharacterNum()
		{
			if(currentCondition.isPositionGroupFilterSelectedAll())
			{
				SetCharacterCount(Player.Character.Get.characters.Count);
			}
			else
			{
				SetCharacterCount(GetPostionCharacterCount());
			}
		}

		/// <summary>
		/// Over capacity in Levelup, LevelupCharacterSelect or Sell, the count turns red: 105
		/// characters with capacity 100 gives red 105/100, while other modes show plain 105/100.
		/// </summary>
		private void SetCharacterCount(int characterCount)
		{
			if(this.viewmode == ViewMode.Levelup ||
				  this.viewmode == ViewMode.LevelupCharacterSelect ||
					this.viewmode == ViewMode.Sell )
			{
				if(characterCount > Player.User.Get.user.characterCapacity)
				{
					characterNumText.text = string.Format("<color=#ff1111ff>{0}</color>/{1}",
						characterCount, Player.User.Get.user.characterCapacity);
					return;
				}
			}
			characterNumText.text = string.Format("{0}/{1}",
				characterCount, Player.User.Get.user.characterCapacity);
		}

		/// <summary>
		/// Called by the grid for each node it lays out; applies the sort type, the current display
		/// mode and the band that marks batting-order members.
		/// </summary>
		void SetCharacterInfo(
			CharacterListElement clstatus,
			CharacterListItemRectangular chRect)
		{
			// オーダーリング一中のキャラのIDを取得
			var orderCharacterIds = Player.Team.Get.order.characters
									.Select(orderCharacter => orderCharacter.id).ToList();

			CharacterListItemRectangular rect = chRect;
			if (rect == null) {
				return;
			}
			rect.SetCharacter(clstatus);
			rect.SetSortType(currentCondition.SortCommon);
			rect.SetMode(statusMode, false);
			rect.SetStatusOnCharacterListScene(statusMode);
			rect.ShowLevel(statusMode == CharacterStatusList.Mode.Normal);
			rect.SetOrderSelectedBand(orderCharacterIds.Contains(clstatus.Chara.id));
		}

		public void RefreshCharacterList()
		{
			OnChangeCondition(currentCondition);
		}

		/// <summary>
		/// Clears the sell footer's selection and its count before refiltering, so no removed
		/// character stays selected.
		/// </summary>
		public void RefreshCharacterListOnSelling()
		{
			sellModeFooter.ClearSelectedState();
			sellModeFooter.UpdateSelectedCount();
			RefreshCharacterList();
		}

		void SetupStartViewMode(ViewMode viewMode)
		{
			viewmode = cacheNextMode = viewMode;
		}

		//ポジションのボタンを初期化する
		void InitPositionGroupButton(Scene.CharacterList.Conditions condition)
		{
			// All selected only needs SetAllButtonActive; otherwise each position toggle mirrors
			// its flag.
			isAllButtonActive = condition.isPositionGroupFilterSelectedAll();
			if(isAllButtonActive )
			{
				SetAllButtonActive(isAllButtonActive);
				return;
			}
			allButton.omniButton.SwitchToggle(false);
			pitcherButton.omniButton.SwitchToggle(currentCondition.PositionGroupDict[(int)Position.Group.Pitcher]);
			catcherButton.omniButton.SwitchToggle(currentCondition.PositionGroupDict[(int)Position.Group.Catcher]);
			infielderButton.omniButton.SwitchToggle(currentCondition.PositionGroupDict[(int)Position.Group.Infielder]);
			outfielderButton.omniButton.SwitchToggle(currentCondition.PositionGroupDict[(int)Position.Group.Outfielder]);
		}

		/// <summary>
		/// Writes the same value to the All flag and every group flag, turns the group toggles off
		/// and saves, so activating All means every group passes.
		/// </summary>
		void SetAllButtonActive(bool active)
		{
			isAllButtonActive = active;

			allButton.omniButton.SwitchToggle(active);
			pitcherButton.omniButton.SwitchToggle(false);
			catcherButton.omniButton.SwitchToggle(false);
			infielderButton.omniButton.SwitchToggle(false);
			outfielderButton.omniButton.SwitchToggle(false);

			currentCondition.PositionGroupDict[(int)Position.Group.All] = active;
			currentCondition.PositionGroupDict[(int)Position.Group.Pitcher] = active;
			currentCondition.PositionGroupDict[(int)Position.Group.Catcher] = active;
			currentCondition.PositionGroupDict[(int)Position.Group.Infielder] = active;
			currentCondition.PositionGroupDict[(int)Position.Group.Outfielder] = active;
			currentCondition.SavePrefs();
		}

		void SwitchPositionGroupFilter(Position.Group positionGroup)
		{
			//自分の選択中のグループが渡されたなら、何もしない
			if(currentCondition.PositionGroupDict[(int)positionGroup] == true && !isAllButtonActive)
			{
				return;
			}

			//選択中のボタンが全てなら、全ての選択解除
			SetAllButtonActive(false);

			//フィルターアップデート
			currentCondition.PositionGroupDict[(int)positionGroup] = true;
			// The predicate is rebuilt from the flags, so the flag set alone does not change the
			// filter.
			currentCondition.PositionGroupFilter = CharacterListFilter.GetPositionGroupPredicate(
						currentCondition.PositionGroupDict
					);
			currentCondition.SavePrefs();
			// ボタンを状態を切り替え
			switch (positionGroup)
			{
				case Position.Group.Pitcher:
					pitcherButton.omniButton.SwitchToggle(true);
					break;
				case Position.Group.Catcher:
					catcherButton.omniButton.SwitchToggle(true);
					break;

				case Position.Group.Infielder:
					infielderButton.omniButton.SwitchToggle(true);
					break;

				case Position.Group.Outfielder:
					outfielderButton.omniButton.SwitchToggle(true);
					break;
			}
		}

		/// <summary>
		/// Copies only the position flags into a new MYPAGE condition and counts the matching
		/// characters that are not materials, so other settings of the current condition do not
		/// affect the number shown.
		/// </summary>
		private int GetPostionCharacterCount()
		{
			Scene.CharacterList.Conditions specialPositionGroupFilterCondition =
				   new Scene.CharacterList.Conditions(Conditions.ConditionType.MYPAGE);
			foreach (var p in currentCondition.PositionGroupDict)
			{
				specialPositionGroupFilterCondition.PositionGroupDict[p.Key] = p.Value;
			}

			var filtered = new List<Character>();
			var excluded = new List<Character>();
			Scene.CharacterList.CharacterListFilter.Filter(
				Minerel.Manager.Player.Character.Characters
					.Where(a => !a.CharacterMaster.IsMaterial()).ToList() ,
				specialPositionGroupFilterCondition, out filtered, out excluded);
			return filtered.Count;
		}

		/// <summary>
		/// Updates the flag and the sort button toggle together; save controls whether prefs are
		/// written.
		/// </summary>
		void SetDesc(bool desc, bool save)
		{
			currentCondition.Desc = desc;
			commonHeader.SortButton.GetComponent<OmniButton>().SwitchToggle(currentCondition.Desc);
			if(save)
			{
				currentCondition.SavePrefs();
			}
		}

		/// <summary>
		/// Refreshes the count, then filters and sorts into a new list; the rebuild observer fills
		/// the grid from it on a later frame. The header label shows the localized name of the sort
		/// key.
		/// </summary>
		void OnChangeCondition(Scene.CharacterList.Conditions condition)
		{
			currentCondition = condition;

			UpdateCharacterNum();

			List<Character> filtered;
			List<Character> excluded;
			CharacterListFilter.Filter(
					Player.Character.Get.characters,
					condition,
					out filtered,
					out excluded);
			characterList = CharacterListSorter.Sort(
					filtered,
					condition);
			commonHeader.FilteringButton.Text.text = NonMonoSingleton<Localize>.I.Get(condition.SortCommon.ToString());
			commonHeader.FilteringButton.OmniButton.SwitchToggle(condition.isFilterOn());
		}

		/// <summary>
		/// Shows only the footer object for the new mode, sets its title, then enters the new
		/// footer and starts its list change; clearing isSettingViewMode here ends the input block
		/// set by SetViewModeAnimated.
		/// </summary>
		public void SetViewMode(ViewMode nextMode)
		{
			currentFooter.OnModeExit ();

			viewmode = nextMode;

			listModeFooter.gameObject.SetActive(viewmode.Equals(ViewMode.Default));
			sellModeFooter.gameObject.SetActive(viewmode.Equals(ViewMode.Sell));
			lockModeFooter.gameObject.SetActive(viewmode.Equals(ViewMode.Lock));
			levelupModeFooter.gameObject.SetActive(viewmode.Equals(ViewMode.Levelup));
			levelupCharacterSelectModeFooter.gameObject.SetActive(viewmode.Equals(ViewMode.LevelupCharacterSelect));
			characterAwakeningModeFooter.gameObject.SetActive(viewmode.Equals(ViewMode.AwakeningCharacterSelect));
			awakeningMaterialSelectModeFooter.gameObject.SetActive(viewmode.Equals(ViewMode.AwakeningMaterialSelect));
			talentCharacterSelectModeFooter.gameObject.SetActive(viewmode.Equals(ViewMode.Talent));

			commonHeader.SetTitle( viewModeTitles[viewmode] );

			switch (viewmode)
			{
				case ViewMode.Default:
					//ノードに作成
					gridViewController.SetAllNodeLockIcon ();
					currentFooter = listModeFooter;
					break;
				case ViewMode.Lock:
					gridViewController.SetAllNodeLockIcon ();
					currentFooter = lockModeFooter;
					break;
				case ViewMode.Sell:
					currentFooter = sellModeFooter;
					break;
				case ViewMode.Levelup:
					currentFooter = levelupModeFooter;
					break;
				case ViewMode.LevelupCharacterSelect:
					currentFooter = levelupCharacterSelectModeFooter;
					// ChangeLevelupMaterial fills this argument; ChangeScene(ViewMode) leaves it
					// null.
					levelupCharacterSelectModeFooter.arg = this.arg.levelup;
					break;
				case ViewMode.AwakeningCharacterSelect:
					currentFooter = characterAwakeningModeFooter;
					break;
				case ViewMode.AwakeningMaterialSelect:
					currentFooter = awakeningMaterialSelectModeFooter;
					awakeningMaterialSelectModeFooter.arg = this.arg.awakening;
					break;
				case ViewMode.Talent:
					currentFooter = talentCharacterSelectModeFooter;
					break;
			}
			currentFooter.OnModeEnter ();
			currentFooter.OnCharacterListChangeStarted ();
			isSettingViewMode = false;
		}
		bool isSettingViewMode;

		/// <summary>
		/// Does nothing when already in nextMode. Going forward, a mode already on the stack cuts
		/// the stack back: with Default, Sell on the stack and Default current, moving to Lock pops
		/// Sell and Default, then pushes Default, leaving only Default. Going back pushes nothing
		/// because the caller already popped.
		/// </summary>
		public void SetViewModeAnimated(
			ViewMode nextMode,
			bool isBack = false)
		{
			if(viewmode != nextMode)
			{
				isSettingViewMode = true;
				if (!isBack) {
					if (viewModeStack.Contains(viewmode)) {
						while (viewModeStack.Peek () != viewmode) {
							viewModeStack.Pop ();
						}
						viewModeStack.Pop ();
					}
					viewModeStack.Push (viewmode);
				} 
				AnimationOut(nextMode);
			}
		}


		void OnItemSelected(CharacterListItemRectangular charaItem)
		{
			currentFooter.OnItemSelected (charaItem);
		}

		private void AnimationOut (ViewMode nextMode)
		{
			// Plays objAnimated with true and records the target; the OnFinish handler then
			// applies it.
			if(objAnimated != null)
			{
				objAnimated.Play(true);
				cacheNextMode = nextMode;
			}
		}

		private void AnimationIn()
		{
			if(objAnimated != null)
			{
				objAnimated.Play(false);
			}
		}

		// 指定した2つの画面間が戻る関係でないことを示すフラグ
		private static bool IsPreviousSceneCharacterMenu(ViewMode v)
		{
			// Modes listed here return to CharacterMenuScene on back; Lock, LevelupCharacterSelect
			// and AwakeningMaterialSelect use the mode stack instead.
			return (
				v == ViewMode.Default ||
				v == ViewMode.Levelup ||
				v == ViewMode.Sell ||
				v == ViewMode.Talent ||
				v == ViewMode.AwakeningCharacterSelect
			);
		}
	}
}

/*
 * A footer for picking up to ten material characters to feed into a base character's level-up.
 * selectedItems keeps character ids in the order they were picked and is seeded from
 * arg.stuffCharacterIds on mode entry. Each change rebuilds the numbered delete marks on the grid
 * elements and recalculates the budget, exp and resulting level texts from the base character.
 * Both the confirm button and the back action return the list to LevelupScene. Highlight animators
 * of picked items are kept so that a new pick starts in step with one already visible.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Minerel.GUI;

namespace Minerel.Scene
{
	public class LevelupCharacterSelectModeFooter : MonoBehaviour, ICharacterListViewFooter
	{

		/// <summary>
		/// Once ten ids are held, further unselected taps are ignored until one is removed.
		/// </summary>
		const int SELECT_MAX = 10;

		public class Argument
		{
			public ulong baseCharacterId;
			public List<ulong> stuffCharacterIds;
		}
		public Argument arg { get; set; }

		[SerializeField] private CharacterListScene view;
		[SerializeField] private Canvas canvas;
		[SerializeField] private OmniButton confirmButton;
		[SerializeField] private Button clearButton;
		[SerializeField] private Text consumeClubBudgetText;
		[SerializeField] private Text expText;
		[SerializeField] private Text levelText;
		[SerializeField] private LevelupMagnificationDisplay levelupMagnification;

		private List<Animator> characterSelectedAnimators = new List<Animator>();
		private List<ulong> selectedItems = new List<ulong>();
		public IntReactiveProperty ConsumeClubBudget { get; set; }
		public IntReactiveProperty Exp { get; set; }
		public IntReactiveProperty Level { get; set; }

		void Start()
		{
			levelupMagnification.SetLevelupCampaignMagnification(Manager.Player.LevelupCampaign.Get);

			view.RegisterSpecialCommonBackAction(() => {
				LevelupScene.ChangeScene(arg.baseCharacterId, selectedItems);
			});

			// After a lock change, the character held in TempDataManager's detail data is dropped
			// from the selection and the remaining picks are renumbered.
			view.RegisterUpdateLockFlagAction(() => {
				var changedCharacter = Manager.TempDataManager.CharacterDetailData.character;
				if (changedCharacter == null) {
					return;
				}
				selectedItems.Remove(changedCharacter.id);
				UpdateDeleteTargetsStatus();
				UpdateSelectedCount();
			});

			// Reapplies the numbered marks after the grid assigns characters to its elements.
			view.GetGridViewController().OnInitActionJustAfterCharaSet = () => {
				setDeleteNumberAndFlag();
			};

			view.GetGridViewController().OnInitActionInNodeSet = (chara) => {
				chara.SetSelectedDeleteTarget();
			};

			confirmButton.OnClickUp(() => {
				LevelupScene.ChangeScene(arg.baseCharacterId, selectedItems);
				Manager.SceneManager.I.ChangePrevious();
			});

			clearButton.OnOneClick(() => {
				ClearSelectedState();
				UpdateSelectedCount();
			});
		}

		private void ClearSelectedState()
		{
			selectedItems.Clear();
			UpdateDeleteTargetsStatus();
			characterSelectedAnimators.Clear();
		}

		public void OnModeEnter() 
		{
			// ToList copies the ids, so picks made here change arg.stuffCharacterIds only when the
			// list is handed back to LevelupScene.
			selectedItems = arg.stuffCharacterIds.ToList();
			UpdateSelectedCount();
			InitList();
		}

		public void OnModeExit()
		{
			characterSelectedAnimators.Clear();
			ClearSelectedState();
		}

		public void OnItemSelected(CharacterListItemRectangular charaItem)
		{
			var chara = charaItem.GetCharacterListStatus.Chara;
			if (chara == null) {
				return;
			}
			// Locked items return before the toggle, so a locked character cannot be picked or
			// unpicked here.
			if (charaItem.GetCharacterListStatus.IsLocked) {
				return;
			}

			int count = selectedItems.Count();
			bool canSelect = count < SELECT_MAX;
			bool containsItem = selectedItems.FindIndex(a => a == chara.id) != -1;

			// Unpicking is allowed even at the limit; picking only happens while fewer than
			// SELECT_MAX ids are held.
			if (containsItem) {
				selectedItems.Remove(chara.id);
				charaItem.SetDeleteFlag(false);
				characterSelectedAnimators.Remove(charaItem.GetDeleteTargetWithNumberAnimator());
			} else if (canSelect) {
				selectedItems.Add(chara.id);
				charaItem.SetDeleteFlag(true);
				UpdateSelectedAnimators();
				if (characterSelectedAnimators.Count == 0) {
					characterSelectedAnimators.Add(charaItem.GetDeleteTargetWithNumberAnimator());
				} else {
					// The new pick syncs to the first non-null animator whose object is active; if
					// none is active, it starts from its own state.
					Animator activeAnimator = characterSelectedAnimators.Find(a => a != null && a.gameObject.activeSelf);
					if (activeAnimator != null) {
						charaItem.DeleteAnimatorPlayByStateInfo(activeAnimator.GetCurrentAnimatorStateInfo(0));
					}
					characterSelectedAnimators.Add(charaItem.GetDeleteTargetWithNumberAnimator());
				}
			}
			UpdateDeleteTargetsStatus();
			UpdateSelectedCount();
		}

		void UpdateSelectedAnimators() 
		{
			characterSelectedAnimators.RemoveAll(item => null == item);
		}

		/// <summary>
		/// Clears every flag, sets them again from selectedItems, then calls ClearAllTargetObject.
		/// Because the flags are rebuilt from scratch, removed ids lose their mark and the
		/// remaining ones are renumbered.
		/// </summary>
		void UpdateDeleteTargetsStatus()
		{
			view.GetGridViewController().ClearAllTargetFlag();
			setDeleteNumberAndFlag();
			view.GetGridViewController().ClearAllTargetObject();
		}

		/// <summary>
		/// Numbers are 1-based positions in selectedItems. For example, [42, 7] gives the element
		/// for id 42 number 1 and the element for id 7 number 2. Every element in every group is
		/// scanned for each id, so an id found in several groups is marked in each one.
		/// </summary>
		void setDeleteNumberAndFlag()
		{
			var dic = view.GetGridViewController().GetCharactersDictionary();
			for (int i = 0; i < selectedItems.Count; i++)
			{
				ulong id = selectedItems[i];
				foreach (var kvp in dic)
				{
					List<CharacterListElement> lists = kvp.Value;
					foreach (CharacterListElement obj in lists)
					{
						if (obj.Chara.id == id)
						{
							obj.DeleteFlagNumber = i + 1;
							obj.IsDeleteTarget = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Budget depends only on the number of picks, exp on the picked ids, and the level is
		/// computed from the base character's current exp plus that gain.
		/// </summary>
		void UpdateSelectedCount()
		{
			var baseChara = Manager.Player.Character.GetCharacterById(arg.baseCharacterId);
			consumeClubBudgetText.text = baseChara.GetConsumeClubBudget(selectedItems.Count).ToString();
			int exp = baseChara.GetTotalLevelupExp(selectedItems);
            expText.text = exp.ToString();
            levelText.text = baseChara.GetLevelFromTotalExp(baseChara.exp + exp).ToString();
		}

		public void OnCharacterListChangeStarted() 
		{
			InitList();
			UpdateSelectedAnimators();
		}

		public void OnCharacterListChangeEnded() 
		{
			UpdateDeleteTargetsStatus();
			UpdateSelectedCount();
		}

		private void InitList()
		{
			UpdateDeleteTargetsStatus();

			var characterList = view.GetCharacterList();
			// The base character and characters whose master has sellStuffCharacter set are
			// removed so they cannot be picked.
			characterList.RemoveAll(a => a.id == arg.baseCharacterId);
			characterList.RemoveAll(a => a.CharacterMaster.sellStuffCharacter);
			view.UpdateCharacterNum();
		}

		/// <summary>
		/// True for favourites or for members of the player's current team order.
		/// </summary>
		private bool isLock(Model.Character character)
		{
			return character.favorite || Manager.Player.Team.Get.order.characters.Any(oc => oc.id == character.id);
		}
	}
}

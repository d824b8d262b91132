/*
 * Footer for sell mode: the user picks up to SELECT_MAX (10) unlocked characters, marked with
 * numbered delete markers, and sees the total club budget and pocket money the sale would bring;
 * confirm opens a dialog with the selected ids. selectedItems is the single source of truth, and
 * after each change UpdateMoney, UpdateDeleteTargetsStatus and UpdateSelectedCount rebuild the
 * totals, grid markers and count text from it. OnModeEnter creates the reactive properties bound
 * to the texts, so it must run before anything that reads TeamMoney, PersonalMoney or
 * SelectedCount. characterSelectedAnimators holds marker animators so a new marker can start in
 * step with those already playing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Minerel.GUI;
using Minerel.Dialog;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using UniRx;

namespace Minerel.Scene
{
	public class SellModeFooter : MonoBehaviour, ICharacterListViewFooter
	{
		/// <summary>
		/// Upper limit of the selection, also the denominator of the count text, as in "3/10".
		/// </summary>
		private const int SELECT_MAX = 10;

		/**
		 * @brief 育成用シーンビュー
		 */
		[SerializeField] CharacterListScene view;
		/**
		 * @brief ビューのキャンバス
		 */
		[SerializeField] private Canvas canvas;
		/**
		 * @brief 確定ボタン
		 */
		[SerializeField] private OmniButton confirmButton;
		/**
		 * @brief クリアボタン
		 */
		[SerializeField] private UnityEngine.UI.Button clearButton;

		/**
		 * @brief クラブ予算のテキスト
		 */
		[SerializeField] UnityEngine.UI.Text teamMoneyText;
		/**
		 * @brief 個人資産のテキスト
		 */
		[SerializeField] UnityEngine.UI.Text personalMoneyText;
		/**
		 * @brief 選択済みイテムの数のテキスト
		 */
		[SerializeField] UnityEngine.UI.Text selectedCountText;

		/**
		 * @brief クラブ予算
		 */
		public ReactiveProperty<ulong> TeamMoney  { get; set; }
		/**
		 * @brief 個人資産
		 */
		public ReactiveProperty<ulong> PersonalMoney { get; set; }
		/**
		 * @brief 選択済みイテムの数
		 */
		public StringReactiveProperty SelectedCount { get; set; }

		/**
		 * @brief チュートリアルTipsView
		 */
		[SerializeField] TutorialTipsView tutorialTipsView;

		/**
		 * @brief 削除対象リスト
		 */
		List<Animator> characterSelectedAnimators = new List<Animator>();
		/**
		 * @brief 選択中のキャラクター
		 */
		List<ulong> selectedItems = new List<ulong>();

		void Start()
		{
			// Whenever the view runs this action, the character held in
			// TempDataManager.CharacterDetailData is dropped from the selection and all three
			// displays are recomputed.
			view.RegisterUpdateLockFlagAction (() => {
				var selectedMaterial = TempDataManager.CharacterDetailData.character;
				if(selectedMaterial == null)
					return;

				selectedItems.Remove (selectedMaterial.id);

				UpdateMoney ();
				UpdateDeleteTargetsStatus ();
				UpdateSelectedCount ();
			});

			confirmButton.OnClickUp(() => {
				Debug.Log ("[CharacterSellView] ButtonConfirm => " + selectedItems.DebugDump());

				var argument = new CharacterSellConfirmDialog.Argument();
				// The dialog receives the same list instance, not a copy, so later changes to
				// selectedItems are visible through the argument.
				argument.selectedItems = selectedItems;
				DialogBase<CharacterSellConfirmDialog, CharacterSellConfirmDialog.Argument>.Open(argument);
			});

			clearButton.OnOneClick (() => {
				ClearSelectedState ();
				UpdateSelectedCount ();
			});
		}

		public void ClearSelectedState()
		{
			// The count text is not refreshed here; the clear button calls UpdateSelectedCount
			// right after.
			selectedItems.Clear ();
			characterSelectedAnimators.Clear ();
			TeamMoney.Value = 0;
			PersonalMoney.Value = 0;

			UpdateDeleteTargetsStatus ();
		}

		public void OnModeEnter()
		{
			// The sell tips are shown only while their displayed flag is unset, and the flag is
			// set at once so they appear a single time.
			if (!Tutorial.TutorialData.GetTipsDisplayed(Tutorial.TutorialTipsType.SellExplanation)) {
				List<CommentaryData> commentaryDataList = new List<CommentaryData> () {
					new CommentaryData(11, CommentaryPattern.Image, true, true, CommentaryPosition.Bottom),
					new CommentaryData("sell1", CommentaryPattern.String, true, false, CommentaryPosition.Bottom),
					new CommentaryData("sell2", CommentaryPattern.String, true, false, CommentaryPosition.Bottom)
				};
				tutorialTipsView.SetTipsImage(commentaryDataList);
				Tutorial.TutorialData.SetTipsDisplayed(Tutorial.TutorialTipsType.SellExplanation, true);
			}

			selectedItems.Clear ();

			InitList ();

			// The properties are created on each entry, not in Start, so money and count updates
			// rely on OnModeEnter having run.
			TeamMoney = new ReactiveProperty<ulong>(0);
			PersonalMoney = new ReactiveProperty<ulong>(0);
			// Starts as "0/10".
			SelectedCount = new StringReactiveProperty(string.Format("{0}/{1}", 0, SELECT_MAX));
			TeamMoney.SubscribeToText(teamMoneyText, a => a.ToString());
			PersonalMoney.SubscribeToText(personalMoneyText, a => a.ToString());
			SelectedCount.SubscribeToText(selectedCountText);

			Debug.Log ("OnModeEnter UpdateSelectedCount");
			UpdateSelectedCount ();
		}

		public void OnModeExit()
		{
			ClearSelectedState ();
			characterSelectedAnimators.Clear ();
		}

		public void OnItemSelected(CharacterListItemRectangular charaItem)
		{
			Character chara = charaItem.GetCharacterListStatus.Chara;
			if (chara == null)
				return;
			if (charaItem.GetCharacterListStatus.IsLocked)
				return;

			// A tap on a selected character always deselects it, even at the limit; an unselected
			// one is added only while fewer than 10 are selected, so with 10 selected an 11th tap
			// changes nothing but still reruns the updates below.
			var selectedCount = selectedItems.Count();
			var isMoreSelectable = selectedCount < SELECT_MAX;
			var isExist = !(selectedItems.FindIndex (a => a == chara.id) == -1);

			if (isExist) {
				selectedItems.Remove (chara.id);
				charaItem.SetDeleteFlag (false);
				characterSelectedAnimators.Remove (charaItem.GetDeleteTargetWithNumberAnimator ());
			} else if (isMoreSelectable) {
				selectedItems.Add (chara.id);
				charaItem.SetDeleteFlag (true);

				// Null animators are pruned first; then the first non-null active one's layer 0
				// state is passed to the new item so its marker animation joins at the same point.
				UpdateSelectedAnimators ();
				if (characterSelectedAnimators.Count == 0) {
					characterSelectedAnimators.Add (charaItem.GetDeleteTargetWithNumberAnimator ());
				} else {
					Animator anim = characterSelectedAnimators.Find (a => a != null && a.gameObject.activeSelf == true);
					if (anim != null) {
						var tt = anim.GetCurrentAnimatorStateInfo (0);
						charaItem.DeleteAnimatorPlayByStateInfo (tt);
					}
					characterSelectedAnimators.Add (charaItem.GetDeleteTargetWithNumberAnimator ());
				}
			}

			UpdateMoney ();
			UpdateDeleteTargetsStatus ();
			UpdateSelectedCount ();
		}

		void UpdateMoney()
		{
			// Totals are rebuilt from zero each time: two characters worth 100/20 and 50/5 give
			// 150 club budget and 25 pocket money.
			TeamMoney.Value = 0;
			PersonalMoney.Value = 0;
			foreach (var id in selectedItems) {
				var character = Manager.Player.Character.GetCharacterById (id);
				this.TeamMoney.Value += CharacterSellPrices.GetClubBudget (character);
				this.PersonalMoney.Value += CharacterSellPrices.GetPocketMoney (character);
			}
		}

		void UpdateSelectedAnimators()
		{
			characterSelectedAnimators.RemoveAll (anim => anim == null);
		}

		void UpdateDeleteTargetsStatus()
		{
			var charaDic = view.GetGridViewController().GetCharactersDictionary();

			// All target flags are cleared before being set again, so deselected characters lose
			// their markers.
			view.GetGridViewController().ClearAllTargetFlag();

			for (int i = 0; i < selectedItems.Count; i++) {
				var selectedCharaId = selectedItems [i];
				foreach (var key in charaDic) {
					List<CharacterListElement> charas = key.Value;
					foreach (var chara in charas) {
						if (chara.Chara.id == selectedCharaId) {
							// The number is the 1-based selection order, so the third pick shows
							// 3; removing an earlier pick renumbers those after it.
							chara.DeleteFlagNumber = i + 1;
							chara.IsDeleteTarget = true;
						}
					}
				}
			}

			view.GetGridViewController().ClearAllTargetObject();
		}

		public void UpdateSelectedCount()
		{
			SelectedCount.Value = string.Format ("{0}/{1}", this.selectedItems.Count, SELECT_MAX);

			// Confirm is active only while at least one character is selected.
			confirmButton.SwitchToggle (selectedItems.Count > 0);
			confirmButton.enabled = selectedItems.Count > 0;

			Debug.Log ("[CharacterSellView] Selected => " + selectedItems.DebugDump());
		}

		public void OnCharacterListChangeStarted()
		{
			// Markers are reapplied and null animators pruned before the list changes, and
			// reapplied again with the count once it has changed.
			this.InitList ();
			UpdateSelectedAnimators ();
		}

		public void OnCharacterListChangeEnded()
		{
			UpdateDeleteTargetsStatus ();
			UpdateSelectedCount ();

		}

		private void InitList()
		{
			UpdateDeleteTargetsStatus ();
		}
	}
}

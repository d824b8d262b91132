/*
 * A bench slot in the batting-order editor that shows either a character or a plus button and
 * forwards taps, drags and drops to OrderOrganization, identifying itself by its batting order.
 * Display and DisplayEnemy decide what is visible. Start wires the input handlers only after the
 * tutorial is finished; otherwise the slot ignores input entirely. While a drag runs, the slot is
 * drawn above its neighbours and stops blocking raycasts so the slot underneath can receive the
 * drop. End-drag and OnApplicationPause both restore the resting state.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Model;
using Minerel.Scene;
using Minerel.Tutorial;

namespace Minerel.GUI {
	public class BenchMemberList : MonoBehaviour, IMemberList {
		/// <summary>
		/// Sorting order used while the slot is dragged, so it draws above slots left at
		/// defaultSortInt.
		/// </summary>
		const int draggingSortingInt = 10;
		const int defaultSortInt = 1;
		[SerializeField] Button characterButton = null;
		[SerializeField] RectTransform characterButtonRect = null;
		[SerializeField] RectTransform parentRect = null;
		[SerializeField] OrderOrganization orderOrganization = null;
		[SerializeField] CharacterListItemRectangular characterImageListItem = null;
		[SerializeField] GameObject thumbnailMask = null;
		[SerializeField] Image captainImage = null;
		[SerializeField] Canvas myCanvas = null;
		[SerializeField] Button plusButton = null;
		bool characterIsDrag = false;
		Vector2 dragStartPosition = Vector2.zero;
		bool characterIsNotSet = true;
		Canvas canvas = null;
		CanvasGroup canvasGroup = null;
		/// <summary>
		/// Sent to OrderOrganization in every handler to say which slot acted; the owner assigns it
		/// through MyBattingOrder.
		/// </summary>
		int myBattingOrder = 0;


		public bool CharacterIsNotSet
		{
			get { return characterIsNotSet; }
		}

		public int MyBattingOrder
		{
			get { return myBattingOrder; }
			set { myBattingOrder = value; }
		}

		public Canvas MyCanvas
		{
			get { return myCanvas; }
		}

		public CharacterListItemRectangular CharacterImageListItem
		{
			get { return characterImageListItem; }
		}


		/// <summary>
		/// An id of 0 marks an empty slot: the plus button replaces the character, and
		/// characterIsNotSet changes what a drop on this slot does.
		/// </summary>
		public void Display(TeamCharacter charaData) {
			if (charaData.id != 0) {
				characterImageListItem.SetCharacter(charaData.Character);
				characterImageListItem.gameObject.SetActive(true);
				plusButton.gameObject.SetActive(false);
				characterIsNotSet = false;
			} else {
				characterImageListItem.gameObject.SetActive(false);
				plusButton.gameObject.SetActive(true);
				characterIsNotSet = true;
			}
		}

		/// <summary>
		/// Enemy slots are read-only: the plus button is hidden and both images stop taking
		/// raycasts, so no tap or drag reaches the handlers.
		/// </summary>
		public void DisplayEnemy(EnemyCharacter charaData) {
			if (charaData.id != 0) {
				characterImageListItem.SetCharacter(charaData.GetCharacter());
				characterImageListItem.gameObject.SetActive(true);
			} else {
				characterImageListItem.gameObject.SetActive(false);
			}

			plusButton.gameObject.SetActive(false);
			characterButton.image.raycastTarget = false;
			characterImageListItem.ImageRaycastTarget(false); //念のため
		}

		public void DisplayCaptainImage(bool isCaptain) {
			captainImage.enabled = isCaptain;
		}

		public void SetMask(bool toSet, bool isPitcher = false, int pitcherTurn = 0) {
			// A pitcher with no remaining turn is never masked. For example, toSet true, isPitcher
			// true and pitcherTurn 0 hides the mask, while pitcherTurn 2 shows it.
			bool finalToSet = toSet && (!isPitcher || pitcherTurn > 0);
			thumbnailMask.SetActive(finalToSet);
		}


		public void SetPlusButtonRaycast(bool isSet) {
			plusButton.image.raycastTarget = isSet;
		}

		public bool IsBenchMember() {
			return true;
		}


		void Start() {
			// Cached here because the drag handlers and OnApplicationPause use them.
			canvas = gameObject.GetComponent<Canvas>();
			canvasGroup = gameObject.GetComponent<CanvasGroup>();
			characterImageListItem.DoNotAnimation = true; //ドラッグの時に反応しすぎるのでアニメーションなし

			if (!TutorialData.GetTutorialFinished()) {
				canvasGroup.blocksRaycasts = false;
				return;
			}
			characterImageListItem.GetButton().OnPointerClickAsObservable().Subscribe(_ => {
				orderOrganization.SetDraggingBattingOrder(myBattingOrder);
				orderOrganization.ChangeReplaceScene();
			});

			// Blocking raycasts is switched off so the pointer reaches the slot beneath, whose
			// drop handler performs the swap. Plus buttons elsewhere are disabled for the same
			// reason.
			characterButton.OnBeginDragAsObservable().Subscribe(_ => {
				canvas.sortingOrder = draggingSortingInt;
				canvasGroup.blocksRaycasts = false;
				characterButton.transform.SetAsLastSibling();
				plusButton.transform.SetAsLastSibling();
				dragStartPosition = characterButton.transform.localPosition;
				orderOrganization.SetDraggingBattingOrder(myBattingOrder);
				orderOrganization.SetDraggingType(OrderOrganization.DraggingType.Character);
				orderOrganization.SetPlusButtonsRaycast(false);
				characterIsDrag = true;

			});

			characterButton.OnDragAsObservable().Subscribe(a => {
				Vector2 position = Vector2.zero;
				// Maps the screen point into parentRect's local space through the main camera, so
				// the button follows the finger.
				RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, a.position, Camera.main, out position);
				characterButtonRect.localPosition = position;
			});

			characterButton.OnEndDragAsObservable().Subscribe(_ => {
				canvas.sortingOrder = defaultSortInt;
				canvasGroup.blocksRaycasts = true;
				// The button always snaps back. Any actual move happens through SwapCharacter in
				// the target slot's drop handler.
				characterButton.transform.localPosition = dragStartPosition;
				orderOrganization.SetPlusButtonsRaycast(true);
				characterIsDrag = false;
			});

			// The dragged order was recorded by the source slot at drag start, so this slot passes
			// only its own order. An empty target also resets its pitcher position.
			characterButton.OnDropAsObservable().Subscribe(_ => {
				if (characterIsNotSet) {
					orderOrganization.SwapCharacter(myBattingOrder);
					orderOrganization.OverwritePitcherPosition(Position.PitcherTurn.None, false, myBattingOrder);
				} else {
					orderOrganization.SwapCharacter(myBattingOrder);
				}
			});

			plusButton.OnOneClick(() => {
				orderOrganization.SetDraggingBattingOrder(myBattingOrder);
				orderOrganization.ChangeReplaceScene();
			});

			// The mask button is optional. A drop on it counts only while the mask is showing.
			Button mask = thumbnailMask.GetComponent<Button>();
			if (mask != null) {

				mask.OnDropAsObservable().Subscribe(_ => {
					if (thumbnailMask.activeSelf) {
						orderOrganization.OverwritePitcherPosition(Position.PitcherTurn.None, true, 0);
					}
				});
			}
		}

		void OnApplicationPause() {
			// Repeats the end-drag restore so that a pause in the middle of a drag leaves the slot
			// in its normal state. The flag limits this to drags in progress.
			if (characterIsDrag) {
				canvas.sortingOrder = defaultSortInt;
				canvasGroup.blocksRaycasts = true;
				characterButton.transform.localPosition = dragStartPosition;
				characterIsDrag = false;
				orderOrganization.SetPlusButtonsRaycast(true);
			}
		}
	}
}

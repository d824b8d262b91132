/*
 * Shows a gacha's pickup characters as swipeable banner pages, with a detail panel for the focused
 * one. Open requests pickup data from the server. On success it calls onUpdated, builds each
 * character at max level with the server's isNew flag, and downloads their assets. Only after the
 * download does it build the pages, activate the view and fill the paginator. Swipes, taps and the
 * initial setup route through SetCurrentCharacter, which updates the reactive currentCharacter
 * feeding characterView and swaps banner tints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Minerel.Scene
{
	public class GachaPickupView : MonoBehaviour
	{
		[SerializeField] private SwipePageViewController characterListController;
		[SerializeField] private GameObject characterListItemPrefab;
		[SerializeField] private GameObject leftArrow;
		[SerializeField] private GameObject rightArrow;
		[SerializeField] private GachaPickupViewStatus characterView;
		[SerializeField] private GachaPickupViewTab tabView;
		[SerializeField] private Button closeButton;
		[SerializeField] private Color32 unfocusedBannerColor = new Color32(79, 79, 79, 255);
		[SerializeField] private Paginator paginator;
		List<Model.Character> pickupCharacters;
		private ReactiveProperty<Model.Character> currentCharacter = new ReactiveProperty<Model.Character>();
		private int focusedPage;
		internal Action onClose;
		internal Action onUpdated;

		private void Start()
		{
			rightArrow.GetComponent<Button>().OnOneClick(() =>
			{
				// The arrows only change the controller's page; updating the focus relies on the
				// onChangePage callback assigned below.
				characterListController.Page += 1;
			});
			leftArrow.GetComponent<Button>().OnOneClick(() =>
			{
				characterListController.Page -= 1;
			});
			closeButton.OnOneClick(() =>
			{
				// The view is hidden before onClose is called.
				gameObject.SetActive(false);
				onClose?.Invoke();
			});
			characterListController.onChangePage = SetCurrentCharacter;
			// Null values and repeats of the same character are filtered out, so the detail panel
			// reloads only when focus moves to a different character.
			currentCharacter.AsObservable().Where(a => a != null).DistinctUntilChanged().Subscribe(a =>
			{
				characterView.SetCharacter(a);
			});
		}

		public void Open(int gachaId)
		{
			UpdateCharacterList(gachaId);
		}

		private void UpdateCharacterList(int gachaId)
		{
			// Pickup data is requested for this single gacha id, sent as a string.
			GachasPickupTask task = new GachasPickupTask(new string[] {gachaId.ToString()});
			NetworkManager.TaskListInfo taskInfo = new NetworkManager.TaskListInfo(task);
			taskInfo.OnSuccess += () =>
			{
				//お迎え学問の更新情報
				onUpdated?.Invoke();

				//キャラクター
				var characters = task.GachaPickup.characters;
				var characterList = characters.Select(a =>
				{
					var character = Manager.Master.Character.Get(a.characterId);
					// Each pickup character is built from master data at its maximum level.
					var createCharacter = character.CreateCharacter(character.GetMaxLevel());
					createCharacter.isNew = a.isNew;

					return createCharacter;
				}).ToList();

				// Pages are built only after every character's assets have downloaded behind a
				// transparent loading screen. pickupCharacters is assigned first because
				// SetCurrentCharacter and the count check in SetupSwipeView read it.
				AssetBundleManager.DownloadCharacterAssetsByCharacterIds(characters.Select(a => a.characterId), () =>
				{
					pickupCharacters = characterList;
					SetupSwipeView(characterList);
					this.gameObject.SetActive(true);
					// The paginator receives one node per pickup character and starts on the
					// first.
					paginator.AddNode(pickupCharacters.Count);
					paginator.SetPage(0);
				}, loadingScreenType: LoadingScreen.ScreenType.Transparent);
			};
			NetworkManager.I.Connect(taskInfo);
		}

		private void SetCurrentCharacter(int page)
		{
			// ElementAtOrDefault returns null for a page outside the list, so such a page is
			// logged and ignored.
			var character = pickupCharacters.ElementAtOrDefault(page);
			if(character == null)
			{
				Debug.LogError("not found page:" + page);
				return;
			}
			currentCharacter.Value = character;

			var pageList = characterListController.GetAllNode();
			// oldObj is the banner of the newly focused page and is restored to full color. newObj
			// is the banner of the previous focus and is dimmed unless it is the same banner. For
			// example, moving from page 0 to page 2 brightens banner 2, dims banner 0 and sets
			// focusedPage to 2.
			var oldObj = pageList.ElementAtOrDefault(page);
			if(oldObj != null)
			{
				oldObj.GetComponent<RawImage>().color = new Color32(255, 255, 255, 255);
			}

			var newObj = pageList.ElementAtOrDefault(focusedPage);
			if(newObj != null && newObj != oldObj)
			{
				newObj.GetComponent<RawImage>().color = unfocusedBannerColor;
			}
			focusedPage = page;
			paginator.SetPage(page);
			SetArrowEnable(page);
		}

		private void SetArrowEnable(int page)
		{
			rightArrow.SetActive(true);
			leftArrow.SetActive(true);

			// The left arrow is hidden on the first page and the right arrow on the last, counted
			// from the grid's children. With a single page only the first check matches, so
			// SetupSwipeView hides both arrows itself.
			if(page == 0)
			{
				leftArrow.SetActive(false);
			}
			else if(page == characterListController.CachedGrid.transform.childCount - 1)
			{
				rightArrow.SetActive(false);
			}
		}

		private void SetupSwipeView(List<Model.Character> characters)
		{
			// Existing pages are cleared first so that reopening the view does not stack banners.
			characterListController.DeleteAllNode();

			var page = 0;
			foreach(var character in characters)
			{
				var item = Instantiate(characterListItemPrefab);
				item.SetActive(true);
				characterListController.AddNode(item);
				var rawImage = item.GetComponent<RawImage>();
				rawImage.texture = character.CharacterMaster.GetCharacterSmallTexture();
				// Every banner starts dimmed; SetCurrentCharacter(0) below brightens the first.
				rawImage.color = unfocusedBannerColor;

				var button = item.AddComponent<Button>();
				var block = button.colors;
				// The disabled tint is set to white so a disabled button does not darken its
				// banner.
				block.disabledColor = Color.white;
				button.colors = block;
				// The loop counter is copied so each click handler keeps its own page index.
				var nextPage = page;
				button.OnOneClick(() =>
				{
					// Tapping a banner sets the page and calls SetCurrentCharacter directly.
					characterListController.Page = nextPage;
					SetCurrentCharacter(nextPage);
				});
				page++;
			}

			characterListController.Page = 0;
			SetCurrentCharacter(0);

			if(pickupCharacters.Count <= 1)
			{
				rightArrow.SetActive(false);
				leftArrow.SetActive(false);
			}
		}
	}
}

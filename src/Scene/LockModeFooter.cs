/*
 * Footer for the character list in lock mode, keeping a pending map from character id to lock flag
 * that taps edit and that the submit button sends to the server as one favorites task. OnModeEnter
 * must run first, because it creates the map that every other member reads. OnItemSelected toggles
 * one entry and updates the tapped item, while the list-change and exit hooks copy the map back
 * onto the grid's list statuses.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Minerel.Dialog;
using Minerel.GUI;

namespace Minerel.Scene
{
	public class LockModeFooter : MonoBehaviour, ICharacterListViewFooter
	{
		/**
		 * @brief 育成用シーンビュー
		 */
		[SerializeField] CharacterListScene view;
		/**
		 * @brief ビューのキャンバス
		 */
		[SerializeField] Canvas canvas;
		/**
		 * @brief 確定ボタン
		 */
		[SerializeField] private UnityEngine.UI.Button submitButton;
		/**
		 * @brief クリアボタン
		 */
		[SerializeField] private UnityEngine.UI.Button clearButton;

		/// <summary>
		/// Keys are the ids of the player's characters at mode entry and values are lock states not
		/// yet sent; ids outside the map are ignored by UpdateFavoriteState and OnItemSelected.
		/// </summary>
		Dictionary<ulong, bool> favs;

		public void UpdateFavoriteState(ulong id, bool isLock)
		{
			// Unknown ids are dropped rather than added, so the map's key set stays the one built
			// in OnModeEnter.
			if (!favs.ContainsKey (id))
				return;

			favs [id] = isLock;
		}

		void Start()
		{
			submitButton.OnOneClick (() => {
				// Every entry lands in exactly one of the two lists, so the request carries the
				// state of every known character, not only changed ones; for example {1:true,
				// 2:false, 3:true} gives favorites [1,3] and unFavorites [2].
				List<ulong> favorites = 
					favs.Where (a => a.Value == true).Select(a => a.Key).ToList();
				List<ulong> unFavorites = 
					favs.Where (a => a.Value == false).Select(a => a.Key).ToList();

				var task = new Network.CharactersFavoriteTask ();
				task.Param.Favorites = favorites;
				task.Param.UnFavorites = unFavorites;
				var taskInfo = new Manager.NetworkManager.TaskListInfo (task);
				taskInfo.OnSuccess += () => {
					var argument = new CharacterLockResultDialog.CharacterLockResultDialogData();
					// The dialog data is stored in TempDataManager before Open is called.
					Manager.TempDataManager.DialogData.data = argument;
					DialogBase<CharacterLockResultDialog>.Open();
				};
				PersistentSingleton<Manager.NetworkManager>.I.Connect(taskInfo);
			});
			clearButton.OnOneClick (() => {
				// Pending flags are restored from the player's stored favorite values first, then
				// the grid's lock objects and flags are reset.
				ClearSelectedState ();

				view.GetGridViewController().ResetAllLockObject();
				view.GetGridViewController().ClearAllLockFlag();
			});
		}

		void ClearSelectedState()
		{
			// The indexer adds or overwrites, so if an id occurs twice its last entry's flag is
			// kept.
			foreach (var chara in Manager.Player.Character.Get.characters) 
				favs [chara.id] = chara.favorite;
		}

		public void OnModeEnter()
		{
			favs = new Dictionary<ulong, bool> ();
			foreach (var chara in Manager.Player.Character.Get.characters) {
				// Add throws on a duplicate key, so repeated ids are skipped and the first
				// occurrence's flag is kept.
				if (favs.ContainsKey (chara.id))
					continue;
				favs.Add (chara.id, chara.favorite);
			}
		}

		public void OnModeExit()
		{
			// Pending edits are discarded before the loop, so the grid statuses end up showing the
			// stored lock state.
			ClearSelectedState ();

			foreach (var fav in favs) {
				// Ids that have no element on the current grid are skipped.
				var status = view.GetGridViewController().FindCharacterListStatus (fav.Key);
				if (status == null) 
					continue;
				status.IsLocked = fav.Value;
			}
		}

		public void OnItemSelected(CharacterListItemRectangular charaItem)
		{
			var chara = charaItem.GetCharacterListStatus.Chara;
			if (chara == null)
				return;
			if (!favs.ContainsKey(chara.id))
				return;

			// Toggle the current state.
			favs [chara.id] = !favs [chara.id];

			// These two lists feed only the debug log below.
			var fav = favs.Where (a => a.Value == true).Select(a => a.Key).ToList();
			var unFav = favs.Where (a => a.Value == false).Select(a => a.Key).ToList();

			charaItem.SetLockObjectActive (favs [chara.id]);
			charaItem.SetCharaListStatusLockFlag (favs [chara.id]);
			view.GetGridViewController().StartSyncNodeAnimations (true);

			Debug.Log ("[CharacterLockView] OnItemSelected => " + fav.DebugDump() + "  unfav => " + unFav.DebugDump());
		}

		public void OnCharacterListChangeStarted()
		{
		}

		public void OnCharacterListChangeEnded()
		{
			// After the grid rebuilds its elements, the pending flags are written onto the new
			// statuses so edits survive the list change, and then the lock icons are refreshed.
			foreach (var fav in favs) {
				var status = view.GetGridViewController().FindCharacterListStatus (fav.Key);
				if (status == null) 
					continue;
				status.IsLocked = fav.Value;
			}

			view.GetGridViewController ().SetAllNodeLockIcon ();
		}
	}
}

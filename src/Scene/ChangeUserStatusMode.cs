/*
 * Edits the current user's profile: name, school name, school suffix and local. The two text
 * fields are checked before an update request goes to the server. SetInputCurrent fills every
 * input from the current user record. It then starts a coroutine that sets the two combo boxes'
 * indices one frame later and turns their change sound back on. Start attaches all handlers while
 * both combo boxes carry IsInit true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model.Master;
using Minerel.Network;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace Minerel.Scene
{
	public class ChangeUserStatusMode : MonoBehaviour
	{
		private void Start()
		{
			// Both combo boxes get IsInit true while the handlers below are attached; the last
			// step of Start sets it back to false.
			this.SetComboBoxesIsInit(true);
			this.okButton.OnOneClick(delegate()
			{
				// School name (at most 8 characters) is checked before user name (at most 10). The
				// first failure shows its own dialog and returns, so no request is built.
				if (!this.ValidateText(this.schoolName.text, "SchoolName", 8))
				{
					return;
				}
				if (!this.ValidateText(this.userName.text, "UserName", 10))
				{
					return;
				}
				Debug.Log("[Change] " + this.userName.text + " " + this.schoolName.text);
				Debug.Log("[Change] " + this.schoolSuffixes.SelectedValue + " " + this.locals.SelectedValue);
				// The request carries the combo boxes' selected indices rather than their values,
				// along with the current user record.
				UserUpdateTask.RequestParameter parameter = new UserUpdateTask.RequestParameter(Minerel.Manager.Player.User.Get.user, this.userName.text, this.schoolName.text, this.schoolSuffixes.SelectedIndex, this.locals.SelectedIndex);
				UserUpdateTask task = new UserUpdateTask(parameter);
				NetworkManager.TaskListInfo taskListInfo = new NetworkManager.TaskListInfo(task);
				taskListInfo.OnSuccess += delegate()
				{
					DialogUtil.showOkDialog(NonMonoSingleton<Localize>.I.Get("UserStatusChangeSuccessHeader"), NonMonoSingleton<Localize>.I.Get("UserStatusChangeDone"), null, null, true, false);
				};
				// Only error code 90004 is handled here, with the NG-word dialog and the NG sound;
				// other error codes run nothing in this callback.
				taskListInfo.OnError += delegate(NetworkManager.ErrorResponse response)
				{
					if (response.error.code == 90004)
					{
						DialogUtil.showOkDialog(NonMonoSingleton<Localize>.I.Get("UserStatusChangeErrorTitle"), string.Format(string.Format(NonMonoSingleton<Localize>.I.Get("ContainsNgWordError"), "入力した内容"), new object[0]), null, null, true, false);
						PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_NG);
					}
				};
				PersistentSingleton<NetworkManager>.I.Connect(taskListInfo);
			});
			this.cancelButton.OnOneClick(delegate()
			{
				// Cancel throws away unsent edits by reloading every input from the current user
				// record.
				this.SetInputCurrent();
			});
			// The sound plays only when the press lands on a field that is not yet focused, so
			// taps inside a field already being edited are silent.
			this.userName.OnPointerDownAsObservable().Subscribe(delegate(UnityEngine.EventSystems.PointerEventData _)
			{
				if (!this.userName.isFocused)
				{
					PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_OK);
				}
			});
			// Every edit is replaced by its NG-word-filtered text, so a blocked word never stays
			// in the field or reaches the request.
			this.userName.onValueChanged.AddListener(delegate(string msg)
			{
				this.userName.text = NgWords.RemoveNgWord(msg);
			});
			this.schoolName.OnPointerDownAsObservable().Subscribe(delegate(UnityEngine.EventSystems.PointerEventData _)
			{
				if (!this.schoolName.isFocused)
				{
					PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_OK);
				}
			});
			this.schoolName.onValueChanged.AddListener(delegate(string msg)
			{
				this.schoolName.text = NgWords.RemoveNgWord(msg);
			});
			// Fires each time the dropdown list view is enabled, i.e. whenever the list opens.
			this.schoolSuffixes.ListView.OnEnableAsObservable().Subscribe(delegate(Unit _)
			{
				PersistentSingleton<AudioManager>.I.PlaySe("se_006");
			});
			this.locals.ListView.OnEnableAsObservable().Subscribe(delegate(Unit _)
			{
				PersistentSingleton<AudioManager>.I.PlaySe("se_006");
			});
			this.SetComboBoxesIsInit(false);
		}

		/// <summary>
		/// Returns the position of the entry with this id in Master.Local.ObjectList, or -1 when
		/// none matches. ComboBoxLocal builds its items from the same master list in the same
		/// order, so with ids [3, 5, 9] and localId 5 this gives 1, the matching row.
		/// </summary>
		private int GetLocalIndex(int localId)
		{
			List<Local> objectList = Master.Local.ObjectList;
			return objectList.FindIndex((Local a) => a.id == localId);
		}

		private void SetComboBoxesIsInit(bool isInit)
		{
			this.schoolSuffixes.SetIsInit(isInit);
			this.locals.SetIsInit(isInit);
		}

		/// <summary>
		/// Waits one frame, then selects the user's school suffix index and local position. PlaySE
		/// is turned back on only afterwards, so any change handler these assignments trigger still
		/// sees it off.
		/// </summary>
		private IEnumerator RefreshComboBoxSuffixes()
		{
			yield return null;
			this.schoolSuffixes.SelectedIndex = Minerel.Manager.Player.User.Get.user.schoolSuffix;
			this.locals.SelectedIndex = this.GetLocalIndex(Minerel.Manager.Player.User.Get.user.Local.id);
			this.schoolSuffixes.PlaySE = true;
			this.locals.PlaySE = true;
			yield break;
		}

		internal void SetInputCurrent()
		{
			// Sounds are muted first so that filling the inputs in code stays silent;
			// RefreshComboBoxSuffixes turns them back on.
			this.schoolSuffixes.PlaySE = false;
			this.locals.PlaySE = false;
			this.userName.text = Minerel.Manager.Player.User.Get.user.fullName;
			this.schoolName.text = Minerel.Manager.Player.User.Get.user.schoolName;
			this.schoolSuffixes.InputText.text = Minerel.Manager.Player.User.Get.user.SchoolSuffixString;
			this.locals.InputText.text = Minerel.Manager.Player.User.Get.user.Local.title;
			base.StartCoroutine(this.RefreshComboBoxSuffixes());
		}

		private void ShowWarningDialog(string titleText, string descriptionText)
		{
			DialogUtil.showOkDialog(titleText, descriptionText, null, null, true, false);
			PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_NG);
		}

		/// <summary>
		/// Fails on null, empty or IsSpace input, and on input longer than limit. The field key is
		/// localized for the message, so a 9-character school name with limit 8 gives
		/// TextOverLimitError filled with the field's label and 8.
		/// </summary>
		private bool ValidateText(string str, string field, int limit)
		{
			if (string.IsNullOrEmpty(str) || StringExtension.IsSpace(str))
			{
				this.ShowWarningDialog(NonMonoSingleton<Localize>.I.Get("UserStatusChangeErrorTitle"), string.Format(NonMonoSingleton<Localize>.I.Get("NoInputError"), NonMonoSingleton<Localize>.I.Get(field)));
				return false;
			}
			if (str.Length > limit)
			{
				this.ShowWarningDialog(NonMonoSingleton<Localize>.I.Get("UserStatusChangeErrorTitle"), string.Format(NonMonoSingleton<Localize>.I.Get("TextOverLimitError"), NonMonoSingleton<Localize>.I.Get(field), limit));
				return false;
			}
			return true;
		}

		[SerializeField]
		private InputField userName;

		[SerializeField]
		private InputField schoolName;

		[SerializeField]
		private ComboBoxSchoolSuffix schoolSuffixes;

		[SerializeField]
		private ComboBoxLocal locals;

		[SerializeField]
		private UnityEngine.UI.Button okButton;

		[SerializeField]
		private UnityEngine.UI.Button cancelButton;
	}
}

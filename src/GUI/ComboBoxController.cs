/*
 * Wraps a UIWidgets ListView and an optional InputField as a combo box. Set fills the list and
 * hooks input events that update SelectedValue and forward the text to the optional callbacks.
 */
using System;
using System.Collections.Generic;
using Minerel.Manager;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	public class ComboBoxController : MonoBehaviour
	{
		[SerializeField]
		private ListView listView;

		[SerializeField]
		private InputField inputText;

		[SerializeField]
		private bool inputInteractable;

		public bool IsInit;

		protected List<string> candidate = new List<string>();

		public ListView ListView
		{
			get
			{
				return listView;
			}
		}

		public InputField InputText
		{
			get
			{
				return inputText;
			}
		}

		public string SelectedValue { get; set; }

		public int SelectedIndex
		{
			get
			{
				return listView.SelectedIndex;
			}
			set
			{
				listView.SelectedIndex = value;
			}
		}

		public Action<string> OnValueChangedEvent { get; set; }

		public Action<string> OnEndEditEvent { get; set; }

		/// <summary>
		/// The sound plays on each string selection unless IsInit is true. This lets callers set
		/// IsInit while choosing an initial selection, so no sound plays.
		/// </summary>
		internal void SetSelectItemSE(string SeId)
		{
			ListView.OnSelectString.AddListener(delegate
			{
				if (!IsInit)
				{
					PersistentSingleton<AudioManager>.I.PlaySe(SeId);
				}
			});
		}

		public void Set(List<string> items)
		{
			candidate = items;
			listView.DataSource = new ObservableList<string>(candidate);
			if (inputText != null)
			{
				inputText.onValueChanged.AddListener(delegate(string msg)
				{
					SelectedValue = msg;
					if (OnValueChangedEvent != null)
					{
						OnValueChangedEvent(msg);
					}
					Debug.Log("[ComboBoxController] onValueChanged value : " + SelectedValue);
				});
				inputText.onEndEdit.AddListener(delegate(string msg)
				{
					// End-edit counts only when Return or keypad Enter was pressed this frame.
					// Losing focus therefore does not update SelectedValue.
					if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
					{
						SelectedValue = msg;
						if (OnEndEditEvent != null)
						{
							OnEndEditEvent(msg);
						}
						Debug.Log("[ComboBoxController] onEndEdit value : " + SelectedValue);
					}
				});
			}
			if (inputText != null)
			{
				// Whether the text field accepts typing comes from the serialized
				// inputInteractable flag.
				inputText.interactable = inputInteractable;
			}
		}
	}
}

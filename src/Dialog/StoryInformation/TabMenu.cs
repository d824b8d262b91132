/*
 * Tab strip in which the selected button is made non-interactable and its label gets the enabled
 * colours. Awake binds each button's click so that it selects that button's index and then raises
 * OnSelectionChanged. SetSelectedIndex called from code updates the visuals but raises no event.
 */
using Minerel.GUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Minerel.Dialog.StoryInformation
{
	public class TabMenu : MonoBehaviour
	{
		[SerializeField]
		private Button[] buttons;

		[SerializeField]
		private UnityEvent onSelectionChanged = new UnityEvent();

		public int SelectedIndex { get; private set; }

		public UnityEvent OnSelectionChanged
		{
			get
			{
				return this.onSelectionChanged;
			}
		}

		private void Awake()
		{
			for (int i = 0; i < this.buttons.Length; i++)
			{
				// Copying the index gives each closure its own value rather than the shared loop
				// variable.
				var index = i;
				this.buttons[i].OnOneClick(() =>
				{
					this.SetSelectedIndex(index);
					this.onSelectionChanged.Invoke();
				});
			}
			// SelectedIndex starts at 0, so the first tab is shown as selected.
			this.Renew();
		}

		public void SetSelectedIndex(int index)
		{
			this.SelectedIndex = index;
			this.Renew();
		}

		private void Renew()
		{
			for (int i = 0; i < this.buttons.Length; i++)
			{
				var selected = i == this.SelectedIndex;
				this.buttons[i].interactable = !selected;
				// Each button is expected to have a TextPreset child, and Refresh applies the new
				// colours to it.
				var text = this.buttons[i].GetComponentInChildren<TextPreset>();
				text.fontColor = selected ? TextSetting.FontColor.Enabled : TextSetting.FontColor.Disabled;
				text.outlineColor = selected ? TextSetting.EffectColor.Enabled : TextSetting.EffectColor.Disabled;
				text.Refresh();
			}
		}
	}
}

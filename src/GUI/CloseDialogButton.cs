/*
 * Closes the dialog that contains this button when the button is clicked.
 */
using Minerel.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	[RequireComponent(typeof(Button))]
	public class CloseDialogButton : MonoBehaviour
	{
		private void Awake()
		{
			// The dialog is resolved once in Awake, so later reparenting does not change which
			// dialog closes.
			DialogBase dialog = GetComponentInParent<DialogBase>();
			Button button = GetComponent<Button>();
			button.OnOneClick(delegate
			{
				DialogManager.CloseDialog(dialog);
			});
		}
	}
}

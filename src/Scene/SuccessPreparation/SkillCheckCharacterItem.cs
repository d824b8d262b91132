/*
 * Displays one selectable character in the skill check list. Init writes the order number into
 * both the normal and the selected badge, SetCharacter fills the thumbnail, and SetSelection swaps
 * the badges. Clicks only raise OnClicked and leave the choice to the owning list.
 */
using Minerel.Model;
namespace Minerel.Scene.SuccessPreparation
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	using Minerel.GUI;
	using Minerel.Scene;

	public class SkillCheckCharacterItem : MonoBehaviour
	{
		[SerializeField]
		private GameObject normalOrderObject, selectedOrderObject;

		[SerializeField]
		private CharacterListItem characterThumbnail;

		[SerializeField]
		private GameObject smokeObject;

		[SerializeField]
		private Button selectButton;

		public bool Selection { get; private set; }

		public event Action OnClicked;

		private void Awake()
		{
			selectButton.OnClick(() =>
			{
				if (OnClicked != null)
				{
					OnClicked();
				}
			});
		}

		public void Init(int orderNumber)
		{
			var normalText = normalOrderObject.GetComponentInChildren<Text>();
			if (normalText)
			{
				normalText.text = orderNumber.ToString();
			}

			var selectedText = selectedOrderObject.GetComponentInChildren<Text>();
			if (selectedText)
			{
				selectedText.text = orderNumber.ToString();
			}
		}

		public void SetCharacter(Character character)
		{
			characterThumbnail.SetCharacter(character);
			characterThumbnail.SetConditionActive(false);
		}

		public void SetSelection(bool selection)
		{
			// A selected item shows the selected badge with no smoke overlay; every other item
			// shows the normal badge under smoke.
			Selection = selection;
			normalOrderObject.SetActive(!selection);
			selectedOrderObject.SetActive(selection);
			smokeObject.SetActive(!selection);
		}
	}
}

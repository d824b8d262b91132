/*
 * Shows one team member in an order set row, turning on only the parts whose references are set on
 * this instance; the captain icon comes from a separate call to DisplayCaptainIcon.
 */
using Minerel.Manager;
using Minerel.Model;
using Minerel.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	public class OrderSetCharacterTemplate : MonoBehaviour
	{
		[SerializeField] CharacterListItem characterListItem;
		[SerializeField] Text levelText;
		[SerializeField] Image positionImage;
		[SerializeField] Image captainImage;
		[SerializeField] Text battingOrder;
		[SerializeField] GameObject levelObject;

		public void DisplayCharacter( TeamCharacter teamCharacter )
		{
			if ( battingOrder != null )
			{
				battingOrder.text = teamCharacter.battingOrder.ToString();
			}

			// An id of 0 marks an empty or removed slot. Such a slot still shows its batting order
			// but leaves the portrait, level and position hidden.
			if ( teamCharacter.id == 0 )
			{
				return;
			}

			if ( characterListItem != null )
			{
				characterListItem.gameObject.SetActive( true );
				characterListItem.SetCharacter( teamCharacter.Character );
			}

			if ( levelText != null )
			{
				// The level container is switched on whenever the text reference is set, so both
				// must be assigned together.
				levelObject.SetActive( true );
				levelText.text = teamCharacter.Character.level.ToString();
			}

			if ( positionImage != null )
			{
				positionImage.enabled = true;
				positionImage.sprite = Minerel.Model.Position.GetPositionLabelSprite( teamCharacter.Position );
			}
		}

		public void DisplayCaptainIcon()
		{
			if ( captainImage != null )
			{
				captainImage.gameObject.SetActive( true );
			}
		}
	}
}

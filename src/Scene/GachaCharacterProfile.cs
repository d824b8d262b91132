/*
 * Fills a character profile panel shown in gacha screens with name, voice actor, alias, element
 * icon, an optional icon list item and the new badge. A null character leaves the panel unchanged.
 */
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
	public class GachaCharacterProfile : MonoBehaviour
	{
		#region field

		[SerializeField] private Text characterName;
		[SerializeField] private Text voiceActor;
		[SerializeField] private Text characterSubName;
		[SerializeField] private Image element;
		[SerializeField] private GameObject newIcon;
		[SerializeField] private GUI.PrefabPresenter characterIconPresenter;
		[SerializeField] private GameObject resultNameGroup;

		#endregion field

		#region method

		/// <summary>
		/// キャラクター情報セット
		/// </summary>
		/// <param name="character"></param>
		public void SetCharacter(Character character)
		{
			if(character == null)
			{
				return;
			}

			// The result name group is hidden every time a character is set here.
			resultNameGroup.SetActive(false);
			characterName.text = character.ProfileMaster.FullName;
			voiceActor.text = "cv." + character.CharacterMaster.GetCharacterProfile().cvActor;

			characterSubName.text = character.CharacterMaster.asKnownAs;

			// element
			element.sprite = character.CharacterMaster.GetElementSprite();

			// The icon presenter is optional. When it is assigned, GetContent hands its
			// CharacterListItem to the callback, which shows the same character.
			if(characterIconPresenter != null)
			{
				characterIconPresenter.GetContent<GUI.CharacterListItem>(t =>
				{
					t.SetCharacter(character);
				});
			}

			newIcon.SetActive(character.isNew);
		}

		#endregion method
	}
}

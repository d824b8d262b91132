/*
 * Shows a single drawn character as a full card: background, art with its own material instance,
 * rarity marker, element, new badge, names, voice actor line and icon. SetCharacter fills all of
 * these from the character's master and profile data and binds a long press that opens the detail
 * scene. OnDestroy clears the sprite and destroys the material instance when the art image was
 * enabled.
 */
using System.Collections.Generic;

using Minerel.Scene;

using UnityEngine;
using UnityEngine.UI;


namespace Minerel.GUI {
	public class SingleGachaResult : MonoBehaviour {

		[SerializeField]
		private Image background;

		[SerializeField]
		private Image character;

		[SerializeField]
		private List<GameObject> rarityObjectList;

		[SerializeField]
		private Image Element;

		[SerializeField]
		private GameObject newIcon;

		[SerializeField]
		private Text characterName;

		[SerializeField]
		private Text characterClassName;

		[SerializeField]
		private Text voiceActor;

        [SerializeField]
        private Button characterDetailButton;

        private CharacterListItem characterIcon;
        [SerializeField]
        private PrefabPresenter characterIconPresenter;

        /// <summary>
        /// Lazily caches the icon component from the presenter's content on first access.
        /// </summary>
        private CharacterListItem CharacterIcon { 
			get {
				if (characterIcon == null) {
					characterIcon = characterIconPresenter.Content.GetComponent<CharacterListItem>();
				}
				return characterIcon;
			}
        }


        public void SetCharacter(Model.Character character) {

			background.sprite = character.CharacterMaster.GetBackgroundSprite();
			this.character.sprite = character.CharacterMaster.GetCharacterSprite();
			this.character.material = character.CharacterMaster.GetCharacterMaterialInstance();
            // A UnityEngine.Object converts to false when null or destroyed, so the art shows only
            // when a material came back; OnDestroy relies on this flag.
            this.character.enabled = this.character.material;            

            CharacterIcon.SetCharacter(character);

            // The rarity enum's integer value indexes the list, so the list order must match the
            // enum. Markers are only switched on here, never off.
            rarityObjectList[(int)character.Rarity].SetActive(true);

			Element.sprite = character.CharacterMaster.GetElementSprite();

			newIcon.SetActive(character.isNew);

			characterName.text = character.ProfileMaster.FullName;
			voiceActor.text = "cv." + character.CharacterMaster.GetCharacterProfile().cvActor;
			characterClassName.text = character.CharacterMaster.asKnownAs;

            // A long press opens the detail scene with this character.
            characterDetailButton.OnLongPress(() => {
                CharacterDetailScene.ChangeScene(character, true);
            });
        }

        void OnDestroy(){
            // Unity's bool check on the Image is false once the component is destroyed.
            if(character){
                character.sprite = null;
                if(character.enabled){
                    Destroy(character.material);
                }
            }
        }
	}
}

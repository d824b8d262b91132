/*
 * Sets the character detail background and, except for SSR characters, the standing character
 * sprite and its material; Awake hides that sprite until Set decides.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Minerel.Model.Master;

namespace Minerel.Scene
{
	public class CharacterDetailBackImage : MonoBehaviour
	{
		[SerializeField]
		private Image background;
		[SerializeField]
		private Image chara;

	    [SerializeField]
	    private Vector2 maxPosition = Vector2.zero;

		void Awake()
		{
			this.chara.gameObject.SetActive( false );
		}

		public void Set( Character charaMaster, bool usePositionCorrect = false )
		{
			var correctionValueController = Manager.Master.CharacterImagePositionCorrectionValue;

	        this.background.gameObject.SetActive( true );
			this.background.sprite = charaMaster.GetBackgroundSprite();
		    // SSR characters get no separate character image, only the background.
		    this.chara.gameObject.SetActive( charaMaster.Rarity != Model.RarityEnum.SSR );
			if( charaMaster.Rarity != Model.RarityEnum.SSR )
			{
				this.chara.sprite = charaMaster.GetCharacterSprite();
				this.chara.material = charaMaster.GetCharacterMaterialInstance();
			}

			var correctionValue = correctionValueController.Get(charaMaster.id);
		    // maxPosition comes from the character's position correction only when
		    // usePositionCorrect is true and a row exists. Otherwise it is zeroed, so a previous
		    // character's value is not kept.
		    if (correctionValue == null || !usePositionCorrect)
			{
                Debug.Log("[CharacterDetailBackImage] position master not found");
                this.maxPosition = Vector2.zero;
			}
            else
			{
                this.maxPosition = new Vector2(correctionValue.centerJustificationX, correctionValue.centerJustificationY);
			}
		}
	}
}

/*
 * Fills a thumbnail's images from a character and its master data. Each Image reference is
 * optional and skipped when unassigned, and the serialized shape and image types choose which
 * sprite variants are used.
 */
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	public class CharacterThumbnailBasis : MonoBehaviour
	{
		[SerializeField]
		private Image backgroundImage;

		[SerializeField]
		private Image characterImage;

		[SerializeField]
		private Image outerFrameImage;

		[SerializeField]
		private Image innerFrameImage;

		[SerializeField]
		private Image evolutionImage;

		[SerializeField]
		private Image rarityImage;

		[SerializeField]
		private Image elementImage;

		[SerializeField]
		private ThumbnailShapeType thumbnailShapeType;

		[SerializeField]
		private CharacterImageType characterImageType;

		public void SetCharacter(Minerel.Model.Character character)
		{
			// A null character leaves every image as it was.
			if (character == null)
			{
				return;
			}
			if (backgroundImage)
			{
				backgroundImage.sprite = character.GetBackgroundSprite(thumbnailShapeType);
			}
			if (outerFrameImage)
			{
				outerFrameImage.sprite = character.GetPerformanceSprite(thumbnailShapeType);
			}
			if (innerFrameImage)
			{
				innerFrameImage.sprite = character.GetFrameSprite(thumbnailShapeType);
				// The inner frame is hidden when the character has no frame sprite for this shape.
				innerFrameImage.enabled = innerFrameImage.sprite;
			}
			if (evolutionImage)
			{
				evolutionImage.enabled = character.IsAwaked();
			}
			// Without master data, the character, rarity and element images keep their previous
			// sprites, even though the images above were already updated.
			Minerel.Model.Master.Character characterMaster = character.CharacterMaster;
			if (characterMaster == null)
			{
				return;
			}
			if (characterImage)
			{
				// Any CharacterImageType outside these three cases leaves the character image
				// unchanged.
				switch (characterImageType)
				{
				case CharacterImageType.Large:
					characterImage.sprite = characterMaster.GetCharacterListLargeSprite();
					break;
				case CharacterImageType.Small:
					characterImage.sprite = characterMaster.GetCharacterListSquareSprite();
					break;
				case CharacterImageType.Sd:
					characterImage.sprite = characterMaster.GetCharacterListSquareSdSprite();
					break;
				}
			}
			if (rarityImage)
			{
				rarityImage.sprite = characterMaster.GetRaritySpriteText();
				if (rarityImage.sprite)
				{
					// Resizes only when a sprite exists.
					rarityImage.SetNativeSize();
				}
			}
			if (elementImage)
			{
				elementImage.sprite = characterMaster.GetElementSmallSprite();
			}
		}

		/// <summary>
		/// Takes effect on the next SetCharacter call.
		/// </summary>
		public void SetCharacterImageType(CharacterImageType type)
		{
			characterImageType = type;
		}

		/// <summary>
		/// Toggles the GameObject, separately from the enabled flag that SetCharacter sets from
		/// IsAwaked. Both must be on for the image to show.
		/// </summary>
		public void SetEvolutionVisible(bool visible)
		{
			if (evolutionImage)
			{
				evolutionImage.gameObject.SetActive(visible);
			}
		}
	}
}

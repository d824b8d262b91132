/*
 * Renders character thumbnails, status lists, skill grade panels and success cards into sprites
 * off screen. Each Get method runs inside a Disposer, which shows the generator only while it
 * works. It hides every child view, turns on and fills one view, then calls CreateSprite to copy
 * the camera's render texture into a new sprite. The generator is a lazily created singleton that
 * survives scene loads, and the sprite for a null card is cached.
 */
using System;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	public class CharacterSpriteGenerator : MonoBehaviour
	{
		/// <summary>
		/// Shows the generator object on construction and hides it on Dispose. Used with using, so
		/// the object is hidden again even if rendering throws.
		/// </summary>
		public class Disposer : IDisposable
		{
			private CharacterSpriteGenerator generator;

			public Disposer(CharacterSpriteGenerator g)
			{
				generator = g;
				generator.gameObject.SetActive(true);
			}

			public void Dispose()
			{
				generator.gameObject.SetActive(false);
			}
		}

		private const string PATH = "Character/CharacterSpriteGenerator";

		private static CharacterSpriteGenerator instance;

		[SerializeField]
		private Camera characterListThumbnailCamera;

		[SerializeField]
		private CharacterThumbnailBasis characterThumbnailBasis;

		[SerializeField]
		private FielderStatusList fielderStatusListLarge;

		[SerializeField]
		private PitcherStatusList pitcherStatusListLarge;

		[SerializeField]
		private SkillGradeStatusList skillGradeStatusSprite;

		[SerializeField]
		private SuccessCardStatusList successCardStatusList;

		/// <summary>
		/// Sprite rendered for a null card, reused on later null-card requests.
		/// </summary>
		private Sprite emptyCardSprite;

		public static CharacterSpriteGenerator I
		{
			get
			{
				if (instance == null)
				{
					// DontDestroyOnLoad keeps the instance across scene changes. The component
					// must sit on the prefab's root object.
					GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Character/CharacterSpriteGenerator"));
					UnityEngine.Object.DontDestroyOnLoad(gameObject);
					instance = gameObject.GetComponent<CharacterSpriteGenerator>();
				}
				return instance;
			}
		}

		/// <summary>
		/// Only one view may appear in the camera's output, so all are hidden before the chosen one
		/// is enabled.
		/// </summary>
		private void InactiveAll()
		{
			characterThumbnailBasis.gameObject.SetActive(false);
			fielderStatusListLarge.gameObject.SetActive(false);
			pitcherStatusListLarge.gameObject.SetActive(false);
			skillGradeStatusSprite.gameObject.SetActive(false);
			successCardStatusList.gameObject.SetActive(false);
		}

		public Sprite GetCombineSprite(Character character)
		{
			Sprite result;
			using (new Disposer(this))
			{
				InactiveAll();
				characterThumbnailBasis.gameObject.SetActive(true);
				characterThumbnailBasis.SetCharacter(character);
				result = CreateSprite(characterListThumbnailCamera);
			}
			return result;
		}

		public Sprite GetStatusSprite(Character character)
		{
			using (new Disposer(this))
			{
				// Pitchers and fielders use different large status layouts.
				bool isPitcher = character.IsPitcher();
				InactiveAll();
				if (isPitcher)
				{
					pitcherStatusListLarge.gameObject.SetActive(true);
					pitcherStatusListLarge.SetCharacter(character);
				}
				else
				{
					fielderStatusListLarge.gameObject.SetActive(true);
					fielderStatusListLarge.SetCharacter(character);
				}
				return CreateSprite(characterListThumbnailCamera);
			}
		}

		public Sprite GetStoryEvaluationSprite(Character character)
		{
			Sprite result;
			using (new Disposer(this))
			{
				InactiveAll();
				skillGradeStatusSprite.gameObject.SetActive(true);
				skillGradeStatusSprite.SetCharacter(character);
				result = CreateSprite(characterListThumbnailCamera);
			}
			return result;
		}

		public Sprite GetSuccessCardSprite(SuccessPlanningCard card, bool isShopCard)
		{
			// A null card returns the cached sprite. The first null card falls through to render
			// the empty state and stores it below. Unity's bool test treats a destroyed sprite as
			// missing.
			if (card == null && emptyCardSprite)
			{
				return emptyCardSprite;
			}
			Sprite result;
			using (new Disposer(this))
			{
				InactiveAll();
				successCardStatusList.gameObject.SetActive(true);
				successCardStatusList.SetCard(card, isShopCard);
				Sprite sprite = CreateSprite(characterListThumbnailCamera);
				if (card == null)
				{
					emptyCardSprite = sprite;
				}
				result = sprite;
			}
			return result;
		}

		/// <summary>
		/// Enables the camera only for one manual Render. RenderTexture.active must point at the
		/// target because ReadPixels reads from the active render target, and it is reset
		/// afterwards. Every call allocates a new Texture2D and Sprite. The camera must have a
		/// targetTexture. The zero pivot is the bottom-left corner.
		/// </summary>
		private Sprite CreateSprite(Camera targetCamera)
		{
			targetCamera.enabled = true;
			targetCamera.Render();
			RenderTexture.active = targetCamera.targetTexture;
			Texture2D texture2D = new Texture2D(targetCamera.targetTexture.width, targetCamera.targetTexture.height, TextureFormat.ARGB32, false);
			texture2D.ReadPixels(new Rect(0f, 0f, targetCamera.targetTexture.width, targetCamera.targetTexture.height), 0, 0, false);
			texture2D.Apply(false);
			RenderTexture.active = null;
			targetCamera.enabled = false;
			return Sprite.Create(texture2D, new Rect(0f, 0f, targetCamera.targetTexture.width, targetCamera.targetTexture.height), Vector2.zero);
		}
	}
}

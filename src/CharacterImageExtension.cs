/*
 * Extension and static helpers that turn character data into display assets: each method builds a
 * resource path or atlas sprite name from the character's condition, rarity, element, position
 * suitability or zero-padded image and profile ids, then hands it to the ResourceManager or
 * IconAtlasManager singleton. Model characters supply per-instance state such as condition and
 * suitability, while master characters supply the ids. The thumbnail-part methods share one shape
 * switch in which Landscape and Obl use the same assets, and the level and frame art map position
 * groups to colour names through GetSpriteName. The material methods combine the full card texture
 * with its mask under the Custom/SpriteWithMask shader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.Manager;
using Minerel.Model;
using Position = Minerel.Model.Position;

namespace Minerel
{
	public static class CharacterImageExtension
	{
		private const string ConditionSpritePath = "Character/Condition/{0}";

		private const string ConditionPrefabPath = "Character/Condition/Pre_anim_Condition_{0}";

		private const string LevelSpritePath = "Character/Level/image_chara_lv_{0}_1";

		private const string LevelBackgroundSpritePath = "Character/Level/image_chara_lv_{0}_bg";

		private const string PerformanceRectangleSpritePath = "thum_rec_img_frame";

		private const string PerformanceSquareSpritePath = "thum_squ_img_frame";

		private const string PerformanceOblSpritePath = "thum_obl_img_frame";

		private const string BackgroundRectangularSpritePath = "thum_rec_img_bg_";

		private const string BackgroundSquareSpritePath = "thum_squ_img_bg_";

		private const string BackgroundOblSpritePath = "thum_obl_img_bg_";

		private const string FrameRectangleSpritePath = "thum_rec_img_rarityflame_";

		private const string FrameSquareSpritePath = "thum_squ_img_rarityflame_";

		private const string FrameOblSpritePath = "thum_obl_img_rarityflame_";

		private const string RarityLargeSpritePath = "Character/Rarity/Large/{0}";

		private const string RaritySpritePath = "thum_icon_rarity_";

		private const string ElementLargeSpritePath = "Character/Element/Large/{0}";

		private const string ElementSpritePath = "thum_element_{0}";

		private const int EnumDiff = 1;

		/// <summary>
		/// キャラのコンディションごとのスプライトを取得する
		/// </summary>
		public static UnityEngine.Sprite GetConditionSprite(this Character character)
		{
			// The condition is inserted with default formatting, so each distinct condition value
			// needs a sprite at the matching path under Character/Condition.
			return PersistentSingleton<ResourceManager>.I.LoadObject<UnityEngine.Sprite>(string.Format("Character/Condition/{0}", character.condition), null);
		}

		/// <summary>
		/// コンディション毎のプレハブを取得する
		/// </summary>
		public static UnityEngine.GameObject GetConditionPrefab(this Character character)
		{
			return PersistentSingleton<ResourceManager>.I.LoadObject<UnityEngine.GameObject>(string.Format("Character/Condition/Pre_anim_Condition_{0}", character.condition), null);
		}

		/// <summary>
		/// コンディション毎のプレハブを取得する
		/// </summary>
		public static UnityEngine.GameObject GetConditionPrefab(int condition)
		{
			// Overload for callers holding only a condition number; it gives the same prefab path
			// as the extension method whenever the character's condition formats to the same text.
			return PersistentSingleton<ResourceManager>.I.LoadObject<UnityEngine.GameObject>(string.Format("Character/Condition/Pre_anim_Condition_{0}", condition), null);
		}

		/// <summary>
		/// キャラのポジションに合う背景スプライトを取得(画面に埋め込むロード必須ではないスプライト)
		/// </summary>
		public static UnityEngine.Sprite GetLevelBackgroundSprite(this Character character)
		{
			Minerel.Model.Position.Group group = character.GetSuitablestPositionGroup();
			// Material characters always get the purple background regardless of position; others
			// use the colour of their best-suited group, e.g. an Infielder group resolves to
			// Character/Level/image_chara_lv_yellow_bg.
			string path = string.Format("Character/Level/image_chara_lv_{0}_bg", character.CharacterMaster.IsMaterial() ? "purple" : GetSpriteName(group));
			return PersistentSingleton<ResourceManager>.I.LoadObject<UnityEngine.Sprite>(path, null);
		}

		/// <summary>
		/// キャラのポジションに合うスプライトを取得(画面に埋め込むロード必須ではないスプライト)
		/// </summary>
		public static UnityEngine.Sprite GetLevelSprite(this Character character)
		{
			Minerel.Model.Position.Group group = character.GetSuitablestPositionGroup();
			// Same colour choice as the background but with the _1 suffix, so a Pitcher group
			// gives Character/Level/image_chara_lv_red_1.
			string path = string.Format("Character/Level/image_chara_lv_{0}_1", character.CharacterMaster.IsMaterial() ? "purple" : GetSpriteName(group));
			return PersistentSingleton<ResourceManager>.I.LoadObject<UnityEngine.Sprite>(path, null);
		}

		/// <summary>
		/// キャラの背景画像を取得
		/// </summary>
		public static UnityEngine.Sprite GetBackgroundSprite(this Character character, ThumbnailShapeType type)
		{
			string spriteName;
			// Landscape shares the oblique assets with Obl, and any other value throws instead of
			// returning a sprite.
			switch (type)
			{
			case ThumbnailShapeType.Rectangle:
				spriteName = "thum_rec_img_bg_";
				break;
			case ThumbnailShapeType.Square:
				spriteName = "thum_squ_img_bg_";
				break;
			case ThumbnailShapeType.Landscape:
			case ThumbnailShapeType.Obl:
				spriteName = "thum_obl_img_bg_";
				break;
			default:
				throw new ArgumentOutOfRangeException("type", type, "Unknow ThumbnailShapeType");
			}
			// The rarity's underlying value plus one is appended, so a rarity whose value is 2 on
			// a Square thumbnail becomes thum_squ_img_bg_3.
			spriteName += (int)(character.Rarity + 1);
			return PersistentSingleton<IconAtlasManager>.I.GetCardThumbnailParts(spriteName);
		}

		/// <summary>
		/// キャラの枠画像を取得
		/// </summary>
		public static UnityEngine.Sprite GetFrameSprite(this Character character, ThumbnailShapeType type)
		{
			// Rarities below R get an empty Sprite created on the spot instead of an atlas lookup,
			// and because this returns before the switch the shape is not checked for them.
			if (character.Rarity < RarityEnum.R)
			{
				return new UnityEngine.Sprite();
			}
			// Only two frame tiers exist: exactly R uses tier 1 and anything above R uses tier 2,
			// e.g. a Square frame above R is thum_squ_img_rarityflame_2.
			int frameTier = (character.Rarity > RarityEnum.R) ? 2 : 1;
			string spriteName;
			switch (type)
			{
			case ThumbnailShapeType.Rectangle:
				spriteName = "thum_rec_img_rarityflame_";
				break;
			case ThumbnailShapeType.Square:
				spriteName = "thum_squ_img_rarityflame_";
				break;
			case ThumbnailShapeType.Landscape:
			case ThumbnailShapeType.Obl:
				spriteName = "thum_obl_img_rarityflame_";
				break;
			default:
				throw new ArgumentOutOfRangeException("type", type, "Unknow ThumbnailShapeType");
			}
			spriteName += frameTier;
			return PersistentSingleton<IconAtlasManager>.I.GetCardThumbnailParts(spriteName);
		}

		/// <summary>
		/// キャラのポジションを表すフレーム画像を取得
		/// </summary>
		public static UnityEngine.Sprite GetPerformanceSprite(this Character character, ThumbnailShapeType type)
		{
			string spriteName;
			switch (type)
			{
			case ThumbnailShapeType.Rectangle:
				spriteName = "thum_rec_img_frame";
				break;
			case ThumbnailShapeType.Square:
				spriteName = "thum_squ_img_frame";
				break;
			case ThumbnailShapeType.Landscape:
			case ThumbnailShapeType.Obl:
				spriteName = "thum_obl_img_frame";
				break;
			default:
				throw new ArgumentOutOfRangeException("type", type, "Unknow ThumbnailShapeType");
			}
			// Material characters take the purple suffix and skip every position check.
			if (character.CharacterMaster.IsMaterial())
			{
				spriteName += "_purple";
			}
			else if (character.IsPitcher())
			{
				// Pitchers get a single colour, e.g. thum_rec_img_frame_red for a Rectangle
				// thumbnail.
				spriteName = $"{spriteName}_{GetSpriteName(Minerel.Model.Position.Group.Pitcher)}";
			}
			else
			{
				// For fielders each suitable group appends its colour in catcher, infielder,
				// outfielder order, so a catcher who can also play outfield on a Square gives
				// thum_squ_img_frame_blue_green; with no suitability the bare frame name is looked
				// up.
				if (character.FielderStatus.suitability.IsCatcherSuitability())
				{
					spriteName = $"{spriteName}_{GetSpriteName(Minerel.Model.Position.Group.Catcher)}";
				}
				if (character.FielderStatus.suitability.IsInfielderSuitability())
				{
					spriteName = $"{spriteName}_{GetSpriteName(Minerel.Model.Position.Group.Infielder)}";
				}
				if (character.FielderStatus.suitability.IsOutfielderSuitability())
				{
					spriteName = $"{spriteName}_{GetSpriteName(Minerel.Model.Position.Group.Outfielder)}";
				}
			}
			return PersistentSingleton<IconAtlasManager>.I.GetCardThumbnailParts(spriteName);
		}

		/// <summary>
		/// ポジションに合う文字列を返す
		/// </summary>
		private static string GetSpriteName(Minerel.Model.Position.Group positionGroup)
		{
			// Maps a position group to the colour segment used in level and frame sprite names;
			// None and any unlisted group yield an empty segment.
			switch (positionGroup)
			{
			case Minerel.Model.Position.Group.Pitcher:
				return "red";
			case Minerel.Model.Position.Group.Catcher:
				return "blue";
			case Minerel.Model.Position.Group.Infielder:
				return "yellow";
			case Minerel.Model.Position.Group.Outfielder:
				return "green";
			case Minerel.Model.Position.Group.None:
				return string.Empty;
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// キャラの属性スプライト
		/// </summary>
		public static UnityEngine.Sprite GetElementSprite(this Minerel.Model.Master.Character character)
		{
			// Large element art is numbered from one, so the element's underlying value is shifted
			// up by one, e.g. value 0 loads Character/Element/Large/1.
			return PersistentSingleton<ResourceManager>.I.LoadObject<UnityEngine.Sprite>(string.Format("Character/Element/Large/{0}", (int)(character.Element + 1)), null);
		}

		/// <summary>
		/// キャラの属性スモールスプライト
		/// </summary>
		public static UnityEngine.Sprite GetElementSmallSprite(this Minerel.Model.Master.Character character)
		{
			// The small icon is fetched from the icon atlas by the element itself rather than
			// through a resource path.
			return PersistentSingleton<IconAtlasManager>.I.GetElementSprite(character.Element);
		}

		/// <summary>
		/// キャラのレアリティ画像を取得
		/// </summary>
		public static UnityEngine.Sprite GetRaritySpriteLarge(this Minerel.Model.Master.Character character)
		{
			return GetRaritySpriteLarge(character.Rarity);
		}

		/// <summary>
		/// キャラのレアリティ画像を取得
		/// </summary>
		public static UnityEngine.Sprite GetRaritySpriteLarge(Minerel.Model.RarityEnum rarity)
		{
			// Unlike the rarity text sprite, the large rarity path uses the raw underlying value
			// with no offset.
			return PersistentSingleton<ResourceManager>.I.LoadObject<UnityEngine.Sprite>(string.Format("Character/Rarity/Large/{0}", (int)rarity), null);
		}

		/// <summary>
		/// キャラのレアリティテキスト画像を取得
		/// </summary>
		public static UnityEngine.Sprite GetRaritySpriteText(this Minerel.Model.Master.Character character)
		{
			// The parentheses make the addition numeric before concatenation, so rarity 2 gives
			// thum_icon_rarity_3 rather than thum_icon_rarity_21.
			string spriteName = "thum_icon_rarity_" + (character.rarity + 1);
			return PersistentSingleton<IconAtlasManager>.I.GetCardThumbnailParts(spriteName);
		}

		/// <summary>
		/// キャラの適正スプライト
		/// </summary>
		public static UnityEngine.Sprite GetSuitabilitySprite(this Minerel.Model.Master.Character character, int suitability)
		{
			// The character is not read; only the suitability number chooses the sprite under
			// Character/Suitability.
			return PersistentSingleton<ResourceManager>.I.LoadObject<UnityEngine.Sprite>(string.Format("Character/Suitability/{0}", suitability.ToString()), null);
		}

		/// <summary>
		/// キャラの正方形画像を返す
		/// </summary>
		public static UnityEngine.Sprite GetCharacterListSquareSprite(this Minerel.Model.Master.Character character)
		{
			// imageId is zero-padded to seven digits, e.g. 1234 gives thum_0001234_small.
			return PersistentSingleton<IconAtlasManager>.I.GetCardThumbnailSmall($"thum_{character.imageId:D7}_small");
		}

		/// <summary>
		/// キャラのSD画像を返す
		/// </summary>
		public static UnityEngine.Sprite GetCharacterListSquareSdSprite(this Minerel.Model.Master.Character character)
		{
			// The SD sprite is keyed by the profile id padded to three digits, e.g. 5 gives
			// card_005_sd.
			return PersistentSingleton<IconAtlasManager>.I.GetCardThumbnailSd($"card_{character.characterProfileId:D3}_sd");
		}

		/// <summary>
		/// Only builds the prefab path, without loading it, from the profile id padded to at least
		/// two digits: profile 7 gives Episode/CharaPrefab/chara10700 and profile 123 gives
		/// chara112300.
		/// </summary>
		public static string StandImagePrefabPath(this Minerel.Model.Master.Character character)
		{
			return $"Episode/CharaPrefab/chara1{character.characterProfileId:D2}00";
		}

		/// <summary>
		/// キャラのシルエットテクスチャを返す
		/// </summary>
		public static UnityEngine.Texture GetSilhouetteTexture(this Minerel.Model.Master.Character character)
		{
			// The texture and sprite silhouettes share one path and differ only in the requested
			// asset type.
			return PersistentSingleton<ResourceManager>.I.LoadObject<UnityEngine.Texture>($"Silhouette/silhouette_{character.characterProfileId:D3}", null);
		}

		/// <summary>
		/// キャラのシルエットスプライトを返す
		/// </summary>
		public static UnityEngine.Sprite GetSilhouetteSprite(this Minerel.Model.Master.Character character)
		{
			return PersistentSingleton<ResourceManager>.I.LoadObject<UnityEngine.Sprite>($"Silhouette/silhouette_{character.characterProfileId:D3}", null);
		}

		/// <summary>
		/// キャラフィルタ画面用
		/// </summary>
		public static IEnumerable<int> SelectImageId(this IEnumerable<Character> list)
		{
			// Entries whose master is null are dropped; the query is deferred, so the list is read
			// only when the result is enumerated.
			return from character in list
				where character.CharacterMaster != null
				select character.CharacterMaster.imageId;
		}

		/// <summary>
		/// Returns a large-size thumbnail for character.
		/// </summary>
		public static UnityEngine.Sprite GetCharacterListLargeSprite(this Minerel.Model.Master.Character character)
		{
			// Large thumbnails are keyed by the seven-digit image id, e.g. thum_0001234_large.
			return PersistentSingleton<IconAtlasManager>.I.GetCardThumbnailLarge($"thum_{character.imageId:D7}_large");
		}

		/// <summary>
		/// Returns a small-size thumbnail for character.
		/// </summary>
		public static UnityEngine.Sprite GetCharacterListSmallSprite(this Minerel.Model.Master.Character character)
		{
			return PersistentSingleton<IconAtlasManager>.I.GetCardThumbnailLarge($"thum_{character.imageId:D7}_large");
		}

		/// <summary>
		/// Returns the character's background.
		/// </summary>
		public static UnityEngine.Sprite GetBackgroundSprite(this Minerel.Model.Master.Character character)
		{
			// Master rarities below 3 use a card background chosen by rarity and background id,
			// e.g. rarity 1 with background 4 loads Background/Card/card_bg_1_4; rarity 3 and
			// above use the full character sprite as the background.
			return (character.rarity < 3) ? PersistentSingleton<ResourceManager>.I.LoadObject<UnityEngine.Sprite>($"Background/Card/card_bg_{character.rarity}_{character.backgroundImageId}", null) : character.GetCharacterSprite();
		}

		/// <summary>
		/// Returns the character's material.
		/// </summary>
		[Obsolete("メモリリークの恐れあり。明示的にDestroyできない。GetCharacterMaterialInstanceを使用すること")]
		public static UnityEngine.Material GetCharacterMaterial(this Minerel.Model.Master.Character character)
		{
			return GetCharacterMaterial(character.imageId);
		}

		/// <summary>
		/// Returns the character's material.
		/// </summary>
		[Obsolete("メモリリークの恐れあり。明示的にDestroyできない。GetCharacterMaterialInstanceを使用すること")]
		public static UnityEngine.Material GetCharacterMaterial(int imageId)
		{
			// Both the mask material and the mask texture come from the card's own folder, e.g.
			// Card/0001234/ for image id 1234.
			UnityEngine.Material material = PersistentSingleton<ResourceManager>.I.LoadObject<UnityEngine.Material>($"Card/{imageId:D7}/card_{imageId:D7}_chara_SA_mask_material", null);
			UnityEngine.Texture texture = PersistentSingleton<ResourceManager>.I.LoadObject<UnityEngine.Texture>($"Card/{imageId:D7}/card_{imageId:D7}_chara_SA_mask", null);
			// If either asset fails to load the method returns null rather than a half-configured
			// material.
			if (material == null || texture == null)
			{
				return null;
			}
			// The shader and mask are set on the object LoadObject returned, not on a new Material
			// created here.
			material.shader = UnityEngine.Shader.Find("Custom/SpriteWithMask");
			material.SetTexture("_MaskTex", texture);
			return material;
		}

		/// <summary>
		/// キャラクターの素材画像から作ったマテリアルのインスタンス
		/// </summary>
		/// <param name="character">キャラクター.</param>
		public static UnityEngine.Material GetCharacterMaterialInstance(this Minerel.Model.Master.Character character)
		{
			return GetCharacterMaterialInstance(character.imageId);
		}

		/// <summary>
		/// キャラクターマテリアルインスタンスを取得する
		/// </summary>
		/// <param name="imageId">画像ID</param>
		/// <param name="maskOnly">
		/// <c>true</c> でマスク画像のみで塗りつぶしたマテリアルを生成する
		/// <c>false</c> で通常のマテリアルを生成する
		/// </param>
		/// <returns>
		/// マテリアルのインスタンス.
		/// </returns>
		public static UnityEngine.Material GetCharacterMaterialInstance(int imageId, bool maskOnly = false)
		{
			// Each call creates a new Material with the mask shader that nothing in this class
			// destroys, so the caller holds it; with maskOnly the main texture stays null.
			UnityEngine.Material result = new UnityEngine.Material(UnityEngine.Shader.Find("Custom/SpriteWithMask"))
			{
				mainTexture = ((!maskOnly) ? GetCharacterTexture(imageId) : null)
			};
			// The mask is assigned in both modes, taken from the card's chara_SA_mask texture.
			result.SetTexture("_MaskTex", GetCharacterMaskTexture(imageId));
			return result;
		}

		/// <summary>
		/// Returns a clone of the character's material.
		/// </summary>
		public static UnityEngine.Material CloneCharacterMaterial(this Minerel.Model.Master.Character character, UnityEngine.Rendering.BlendMode srcBlend, UnityEngine.Rendering.BlendMode dstBlend)
		{
			// The material from GetCharacterMaterial is copied into a new Material first, so the
			// blend settings below go onto the copy.
			UnityEngine.Material material = new UnityEngine.Material(character.GetCharacterMaterial());
			// The BlendMode enum values are stored as floats in the _BlendSrc and _BlendDst
			// properties.
			material.SetFloat("_BlendSrc", (float)srcBlend);
			material.SetFloat("_BlendDst", (float)dstBlend);
			return material;
		}

		/// <summary>
		/// Returns character's sprite.
		/// </summary>
		public static UnityEngine.Sprite GetCharacterSprite(this Minerel.Model.Master.Character character)
		{
			return GetCharacterSprite(character.imageId);
		}

		/// <summary>
		/// Returns character's sprite.
		/// </summary>
		public static UnityEngine.Sprite GetCharacterSprite(int imageId)
		{
			// The full card art lives at Card/{id}/card_{id}_full_SA_rgb with the seven-digit id,
			// and this loads it as a Sprite.
			return PersistentSingleton<ResourceManager>.I.LoadObject<UnityEngine.Sprite>($"Card/{imageId:D7}/card_{imageId:D7}_full_SA_rgb", null);
		}

		/// <summary>
		/// Returns character's texture.
		/// </summary>
		public static UnityEngine.Texture2D GetCharacterTexture(this Minerel.Model.Master.Character character)
		{
			return GetCharacterTexture(character.imageId);
		}

		/// <summary>
		/// Returns character's texture.
		/// </summary>
		public static UnityEngine.Texture2D GetCharacterTexture(int imageId)
		{
			// Same path as GetCharacterSprite loaded as a Texture2D; GetCharacterMaterialInstance
			// uses it as the main texture.
			return PersistentSingleton<ResourceManager>.I.LoadObject<UnityEngine.Texture2D>($"Card/{imageId:D7}/card_{imageId:D7}_full_SA_rgb", null);
		}

		/// <summary>
		/// Returns character's texture.
		/// </summary>
		public static UnityEngine.Texture2D GetCharacterSmallTexture(this Minerel.Model.Master.Character character)
		{
			// The small card art also varies by the master's own rarity, e.g. image 1234 at rarity
			// 2 loads card_0001234_small_2_CP.
			return PersistentSingleton<ResourceManager>.I.LoadObject<UnityEngine.Texture2D>($"Card/{character.imageId:D7}/card_{character.imageId:D7}_small_{character.rarity}_CP", null);
		}

		/// <summary>
		/// Returns character's texture.(select rarity)
		/// </summary>
		public static UnityEngine.Texture2D GetCharacterSmallTextureByRarity(this Minerel.Model.Master.Character character, int rarity)
		{
			// Same path shape, with the caller's rarity replacing the master's.
			return PersistentSingleton<ResourceManager>.I.LoadObject<UnityEngine.Texture2D>($"Card/{character.imageId:D7}/card_{character.imageId:D7}_small_{rarity}_CP", null);
		}

		/// <summary>
		/// Returns character's mask texture.
		/// </summary>
		public static UnityEngine.Texture2D GetCharacterMaskTexture(this Minerel.Model.Master.Character character)
		{
			return GetCharacterMaskTexture(character.imageId);
		}

		/// <summary>
		/// Returns character's mask texture.
		/// </summary>
		public static UnityEngine.Texture2D GetCharacterMaskTexture(int imageId)
		{
			// This is the mask texture that GetCharacterMaterialInstance assigns to _MaskTex.
			return PersistentSingleton<ResourceManager>.I.LoadObject<UnityEngine.Texture2D>($"Card/{imageId:D7}/card_{imageId:D7}_chara_SA_mask", null);
		}

		/// <summary>
		/// Returns character's mask sprite.
		/// </summary>
		public static UnityEngine.Sprite GetCharacterMaskSprite(this Minerel.Model.Master.Character character)
		{
			// Loads the same mask asset as a Sprite instead of a Texture2D.
			return PersistentSingleton<ResourceManager>.I.LoadObject<UnityEngine.Sprite>($"Card/{character.imageId:D7}/card_{character.imageId:D7}_chara_SA_mask", null);
		}
	}
}

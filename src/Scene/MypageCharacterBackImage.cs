/*
 * Shows the home-screen character art over a background. Init pre-fills two caches, and Set uses
 * cached sprites and materials, loading them directly on a cache miss. SSR characters show only
 * the background: the character image is hidden, and the background is keyed by id and shifted by
 * the master's position correction. Other characters show a material-based image that is shifted
 * instead, over a background at the origin. OnDestroy detaches materials and empties the caches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;
using Minerel.Tutorial;
using UniRx;
using System;

namespace Minerel.Scene {
	public class MypageCharacterBackImage : MonoBehaviour {
		[SerializeField] Image background = null;
		[SerializeField] Image chara = null;
		[SerializeField] Vector2 maxPosition = Vector2.zero;

		/// <summary>
		/// SSR entries are keyed by id string; others by "rarity_backgroundImageId", so characters
		/// with rarity 2 and background 5 share the key "2_5" and a single sprite.
		/// </summary>
		Dictionary<string, Sprite> cachedBackgroundSprite = new Dictionary<string, Sprite>();
		Dictionary<int, Material> cachedCharacterMaterial = new Dictionary<int, Material>();
		string cacheStringFormat = "{0}_{1}";

		void Awake() {
			chara.gameObject.SetActive(false);
		}

		public void Init(List<Model.Master.Character> characters) {
			if (characters == null || characters.Count <= 0) {
				return;
			}

			foreach (var chara in characters) {
				// SSR characters get no material cached, because Set never uses the character
				// image for them.
				if (chara.Rarity == RarityEnum.SSR) {
					var sprite = chara.GetBackgroundSprite();
					cachedBackgroundSprite.Cache(chara.id.ToString(), sprite);
					continue;
				}

				if (!cachedBackgroundSprite.IsContainsKey(string.Format(cacheStringFormat, chara.rarity, chara.backgroundImageId))) {
					var sprite = chara.GetBackgroundSprite();
					cachedBackgroundSprite.Cache(string.Format(cacheStringFormat, chara.rarity, chara.backgroundImageId), sprite);
				}

				var material = chara.GetCharacterMaterialInstance();
				cachedCharacterMaterial.Cache(chara.id, material);
			}
		}

		public void Set(Model.Master.Character charaMaster) {
			var masterCharacterImagePositionCorrectionValue = Manager.Master.CharacterImagePositionCorrectionValue;

			int id = charaMaster.id;
			int rarity = charaMaster.rarity;
			int backGroundImageId = charaMaster.backgroundImageId;
			bool isSSR = charaMaster.Rarity == RarityEnum.SSR;

			string key = isSSR ? id.ToString() : string.Format(cacheStringFormat, rarity, backGroundImageId);
			var cachedBg = cachedBackgroundSprite.Get(key);
			background.sprite =
				cachedBg != null
				? cachedBg
				: charaMaster.GetBackgroundSprite();
			background.gameObject.SetActive(true);

			if (!isSSR) {
				var cachedMaterial = cachedCharacterMaterial.Get(id);
				chara.material =
					cachedMaterial != null
					? cachedMaterial
					: charaMaster.GetCharacterMaterialInstance();
			}

			chara.gameObject.SetActive(!isSSR);


			// With no correction entry the image sits at the origin. Set overwrites the serialized
			// maxPosition field every call.
			var characterImagePositionCorrectionValue = masterCharacterImagePositionCorrectionValue.Get(id);
			if (characterImagePositionCorrectionValue == null) {
				maxPosition = Vector2.zero;
			} else {
				maxPosition = new Vector2(characterImagePositionCorrectionValue.centerJustificationX, characterImagePositionCorrectionValue.centerJustificationY);
			}

			//キャライメージを表示位置に移動させる。
			chara.rectTransform.localPosition = maxPosition;
			//背景をキャラクターイメージに合わせて移動させる。SSRだけ別ファイル
			Vector2 backPosition = isSSR ? maxPosition : Vector2.zero;
			background.rectTransform.localPosition = backPosition;
		}

		/// <summary>
		/// Detaches the materials from both images before clearing the caches that hold them.
		/// </summary>
		void OnDestroy() {
			chara.material = null;
			background.material = null;
			ClearDictionaries();
		}


		void ClearDictionaries() {
			cachedCharacterMaterial.Clear();
			cachedBackgroundSprite.Clear();
		}
	}
}

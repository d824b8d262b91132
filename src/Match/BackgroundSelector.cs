/*
 * Sets an Image's background sprite from weather, stadium and serialized ids, building a path for
 * a common, per-stadium or atlas-packed background. Awake applies the current match's weather and
 * stadium from Context.GameData. OnValidate reapplies the inspector values in the editor for
 * objects placed in a scene. Load reads the ids back out of an assigned sprite's name.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;
namespace Minerel.Match {

	[ExecuteInEditMode]
	public class BackgroundSelector : MonoBehaviour {

		// 共通背景のパス生成に使用します
		// （例）commonbg_[ImageMainID:000]_[Type:00]_[Stadium:00]
		const string COMMON_IMAGE_PATH = "Background/Common/commonbg_{0:D3}_{1:D2}_{2:D2}";

		const string STADIUM_IMAGE_PATH = "Background/Match/MatchAnimation/gamebg_{0:D3}_{1:D2}_{2:D2}";
		const string STADIUM_IMAGE_NAME = "gamebg_{0:D3}_{1:D2}_{2:D2}";
		const string STADIUM_ATLAS_PATH = "Background/Match/MatchAnimation/atlas_gamebg_{0:D3}_{1:D2}";

		public enum CommonBgType {
			Sky,
			Ground,
		}

		public enum Type {
			Common,
			Stadium,
			StadiumAtlas,
		}

		[SerializeField]
		Image image;

		[SerializeField]
		Type type;

		[SerializeField]
		string spriteName;

		[SerializeField]
		int imageMainId;

		[SerializeField]
		int imageSubId;

		[SerializeField]
		int weather;

		[SerializeField]
		int stadium;


		void Awake () {
			if (Context.GameData == null) {
				return;
			}
			var weather = Context.GameData.weather;
			var stadium = Context.GameData.stadiumId;
			SetImage (weather, stadium);
		}

		public void SetImage (int weather, int stadium) {

			if (this.image == null) {
				return;
			}

			// Variant 1 is the default and 2 is used for rainy weather. It fills the second slot
			// of common paths and the last digit of stadium ids.
			int type = 1;
			if (weather == SharedConstants.I.match.weathers.rainy) {
				type = 2;
			}

			Sprite resource = null;
			if (this.type == Type.Common) {
				// Only the koshien stadium with main id 1 keeps its own common background; every
				// other combination uses the sunflower stadium's.
				if (stadium != SharedConstants.I.match.stadiums.koshien || imageMainId != 1) {
					stadium = SharedConstants.I.match.stadiums.sunflower;
				}
				string path = string.Format (COMMON_IMAGE_PATH, this.imageMainId, type, stadium);
				resource = ResourceManager.I.LoadObject <Sprite> (path);
				if (resource == null) {
					Debug.LogError ("sprite is null : " + path);
				}
			} else if (this.type == Type.Stadium) {
				// Stadium 3 in rain gives id 32, so the path becomes gamebg_032_MM_SS with
				// two-digit main and sub ids.
				int id = (10 * stadium) + type;
				string path = string.Format (STADIUM_IMAGE_PATH, id, imageMainId, imageSubId);
				resource = ResourceManager.I.LoadObject <Sprite> (path);
				if (resource == null) {
					Debug.LogError ("sprite is null : " + path);
				}
			} else if (this.type == Type.StadiumAtlas) {
				int id = (10 * stadium) + type;
				string atlasPath = string.Format (STADIUM_ATLAS_PATH, id, imageMainId);
				string name = string.Format (STADIUM_IMAGE_NAME, id, imageMainId, imageSubId);
				// Atlas sprites are looked up by the atlas path together with the sprite name.
				resource = ResourceManager.I.LoadObject <Sprite> (atlasPath, name);
				if (resource == null) {
					Debug.LogError ("sprite is null : " + atlasPath + " : " + name);
				}
			}

			if (resource != null) {
				// The old sprite is unloaded only when a replacement loaded, so a failed load
				// keeps the current image.
				Resources.UnloadAsset (this.image.sprite);
				this.image.sprite = resource;
			}
		}


		/// <summary>
		/// Fills the serialized fields from the Image's current sprite name. The offsets assume the
		/// name starts with the prefix: for gamebg_032_01_02, chars 11-12 give main id 1 and chars
		/// 14-15 give sub id 2.
		/// </summary>
		void Load () {
			Image image = gameObject.GetComponent <Image>();
			if (image == null || image.sprite == null) {
				return;
			}

			this.image = image;

			// 「[type]_[stadium]_4digit-num」で指定されているとする
			spriteName = image.sprite.name;

			// 共通背景の場合
			if (spriteName.IndexOf ("commonbg_") >= 0) {
				type = Type.Common;
				// 画像メインID
				imageMainId = System.Convert.ToInt32 (spriteName.Substring (9, 3));

			// スタジアム別背景の場合
			} else if (spriteName.IndexOf ("gamebg_") >= 0) {
				type = Type.Stadium;

				// アトラスの場合
				if (image.sprite.texture.name.IndexOf ("atlas_") >= 0) {
					type = Type.StadiumAtlas;
				}
				// 画像メインID
				imageMainId = System.Convert.ToInt32 (spriteName.Substring (11, 2));
				// 画像サブID
				imageSubId = System.Convert.ToInt32 (spriteName.Substring (14, 2));
			}
		}

		void OnValidate () {
			// シーンがオブジェクトを含むか調べる（プレハブ選択時の制御）
			if (!gameObject.scene.IsValid ()) {
				return;
			}
			SetImage (weather, stadium);
		}

		/// <summary>
		/// Only drops the reference; the sprite is not unloaded here.
		/// </summary>
		void OnDestroy () {
			image = null;
		}
	}
}

/*
 * Swaps the sprites of a small character built from head and body images. SDCharaMotion keeps
 * lists of SDCharaHead and SDCharaBody wrappers; SetImage stores a profile id and team colour and
 * asks each wrapper to load its matching sprite by resource path. Each wrapper takes its part ids
 * from the name of the sprite it was built with, so the new sprite keeps the same head or body
 * variant. OnValidate reapplies the images on editor changes and OnDestroy clears the sprite
 * references.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Minerel.Asset;
using Minerel.Model;
using Minerel.GUI;
using Minerel.Match.Data;
using Minerel.Manager;

namespace Minerel.Match
{
	/// <summary>
	/// ExecuteInEditMode makes the component's messages, such as OnDestroy, run in the editor as
	/// well.
	/// </summary>
	[ExecuteInEditMode]
	public class SDCharaMotion : MonoBehaviour
	{
		// Editor
		[SerializeField] public Type type;
		[SerializeField] private int profileId = 1;
		[SerializeField] private int teamColor = 1;

		[SerializeField] private List<SDCharaHead> headList = new List<SDCharaHead>();
		[SerializeField] private List<SDCharaBody> bodyList = new List<SDCharaBody>();

		// =========================================
		// Enum

		public enum Type
		{
			Batter,

			Pitcher,
			Catcher,
			Infielder,
			FirstBaseman,
			SecondBaseman,
			ThirdbBseman,
			ShortStop,
			Outfielder,
			LeftFielder,
			CenterFielder,
			RightFielder
		}

		// =========================================
		// BasicFunc

		public void SetImage(int pId, int color = 1)
		{
			this.profileId = pId;
			this.teamColor = color;

			foreach (var head in this.headList)
			{
				head.SetImage(this.profileId);
			}
			foreach (var body in this.bodyList)
			{
				body.SetImage(this.teamColor);
			}
		}

		/// <summary>
		/// Generic types fold into one position: Infielder becomes ShortStop and Outfielder becomes
		/// Center, while Batter matches no case and stays None.
		/// </summary>
		public Model.Position.Index GetPositionIndex()
		{
			Model.Position.Index index = Model.Position.Index.None;

			switch (this.type)
			{
				case Type.Pitcher:			index = Model.Position.Index.Pitcher; break;
				case Type.Catcher:			index = Model.Position.Index.Catcher; break;
				case Type.FirstBaseman:		index = Model.Position.Index.First; break;
				case Type.SecondBaseman:	index = Model.Position.Index.Second; break;
				case Type.ThirdbBseman:		index = Model.Position.Index.Third; break;
				case Type.ShortStop:		index = Model.Position.Index.ShortStop; break;
				case Type.Infielder:		index = Model.Position.Index.ShortStop; break;
				case Type.LeftFielder:		index = Model.Position.Index.Left; break;
				case Type.CenterFielder:	index = Model.Position.Index.Center; break;
				case Type.RightFielder:		index = Model.Position.Index.Right; break;
				case Type.Outfielder:		index = Model.Position.Index.Center; break;
			}
			return index;
		}

		/// <summary>
		/// Rebuilds both lists from child images named exactly Head or Body that already have a
		/// sprite; other images are ignored.
		/// </summary>
		private void LoadFromChild()
		{
			Debug.Log("[SDCharaMotion] LoadFromChild");

			this.headList.Clear();
			this.bodyList.Clear();

			var images = this.gameObject.GetComponentsInChildren<Image>(true);
			foreach (var image in images)
			{
				if (image.gameObject.name == "Head")
				{
					if (image.sprite != null)
					{
						SDCharaHead head = new SDCharaHead(image);
						headList.Add(head);
					}
				}
				else if (image.gameObject.name == "Body")
				{
					if (image.sprite != null)
					{
						SDCharaBody body = new SDCharaBody(image);
						bodyList.Add(body);
					}
				}
			}
		}

		// エディター上から画像を調整するためのコード
		private void OnValidate()
		{
			// Objects not in a valid scene are skipped before any sprite is loaded.
			if (!this.gameObject.scene.IsValid())
			{
				return;
			}
			SetImage(this.profileId, this.teamColor);
		}

		// 開放処理
		private void OnDestroy()
		{
			foreach (var head in this.headList)
			{
				head.SetNull();
			}
			foreach (var body in this.bodyList)
			{
				body.SetNull();
			}
		}
	}

	[System.Serializable]
	public class SDCharaHead
	{
		/// <summary>
		/// Example: profile 5 with head id 0 gives SdChara/005/sd_h_005_00; the profile id fills
		/// both the folder and the file name.
		/// </summary>
		private const string HEAD_PATH = "SdChara/{0:D3}/sd_h_{1:D3}_{2:D2}"; // id, profileId, headId

		[SerializeField] private Image head;
		[SerializeField] private string headSpriteName = null;
		[SerializeField] private int headId;

		public SDCharaHead(){}
		public SDCharaHead(Image headImage)
		{
			// The image is kept only when it has a sprite, so a wrapper built from an empty image
			// has no head and its SetImage does nothing.
			if (headImage.sprite != null)
			{
				// From sd_h_001_00 the two characters at index 9 are 00, giving head id 0; a
				// sprite name shorter than 11 characters makes Substring throw.
				this.head = headImage;
				this.headSpriteName = headImage.sprite.name;

				// sd_h_001_00 で離した時 9 ~ 10 で分割
				this.headId = System.Convert.ToInt32(this.headSpriteName.Substring(9, 2));
			}
		}

		public void SetImage(int profileId)
		{
			if (this.head != null)
			{
				string path = string.Format(HEAD_PATH,profileId,profileId,this.headId);
				var character = PersistentSingleton<ResourceManager>.I.LoadObject<Sprite>(path);
				// The old sprite is unloaded only after the new one has loaded; a failed load
				// leaves the current sprite in place.
				if (character != null)
				{
					// 古いスプライトを開放
					Resources.UnloadAsset(this.head.sprite);

					// 新しいスプライトをセット
					this.head.sprite = character;
				}
			}
		}

		/// <summary>
		/// Clears only the image's reference; the sprite asset itself is not unloaded here.
		/// </summary>
		public void SetNull()
		{
			if (this.head != null)
			{
				this.head.sprite = null;
			}
		}
	}

	[System.Serializable]
	public class SDCharaBody
	{
		/// <summary>
		/// Example: colour 1, main id 9, sub id 0 gives SdBody/001/sd_b_09_00_001; the colour fills
		/// both the folder and the last field.
		/// </summary>
		private const string BODY_PATH = "SdBody/{0:D3}/sd_b_{1:D2}_{2:D2}_{3:D3}"; // id, mainTypeId, subTypeId, id

		[SerializeField] private Image body;
		[SerializeField] private string bodySpriteName = null;
		[SerializeField] private int bodyMainId;
		[SerializeField] private int bodySubId;

		public SDCharaBody(){}
		public SDCharaBody(Image bodyImage)
		{
			if (bodyImage.sprite != null)
			{
				// From sd_b_09_00_003, index 5 gives 09 and index 8 gives 00, so main id 9 and sub
				// id 0; the trailing number of the original name is not kept.
				this.body = bodyImage;
				this.bodySpriteName = bodyImage.sprite.name;

				// sd_b_09_00_003 で離した時 5 ~ 6、8 ~ 9 で分割
				this.bodyMainId = System.Convert.ToInt32(bodySpriteName.Substring(5, 2));
				this.bodySubId = System.Convert.ToInt32(bodySpriteName.Substring(8, 2));
			}
		}

		// 通常 TeamColor == 1
		public void SetImage(int teamColor = 1)
		{
			if (this.body != null)
			{
				string path = string.Format(BODY_PATH,teamColor, bodyMainId, bodySubId, teamColor);
				var character = PersistentSingleton<ResourceManager>.I.LoadObject<Sprite>(path);
				if (character != null)
				{
					// 古いスプライトを開放
					Resources.UnloadAsset(this.body.sprite);

					// 新しいスプライトをセット
					this.body.sprite = character;
				}
			}
		}

		public void SetNull()
		{
			if (this.body != null)
			{
				this.body.sprite = null;
			}
		}
	}
}

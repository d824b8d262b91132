/*
 * Shows an item icon for a point resource type. The soul stone types also get a second usage mark.
 * Both images are taken from IconAtlasManager by name.
 */
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI {
	public class PointResourceThumbnail : MonoBehaviour {
		private const string skillIconPath = "thumb_icon_talent";
		[SerializeField]
		private Image icon;
		[SerializeField]
		private Image usageImage;

		private void Awake() {
			// The icon is sized to match this thumbnail's own rect when the object wakes.
			icon.GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().sizeDelta;
		}

		public void Set(MasterPointResource master) {
			var iconPath = string.Empty;
			var usagePath = string.Empty;

			// Each known type maps to an icon name. Only the three soul stone sizes also get the
			// shared usage mark.
			switch (master.type) {
			case PointResourceType.Star:
				iconPath = "thumb_star_item";
				break;
			case PointResourceType.StarPiece:
				iconPath = "thumb_starpiece_item";
				break;
			case PointResourceType.ClubBudget:
				iconPath = "thumb_clubbudget_item";
				break;
			case PointResourceType.PocketMoney:
				iconPath = "thumb_pocketmoney_item";
				break;
			case PointResourceType.SoulStoneSmall:
				iconPath = "thumb_soul_item_small";
				usagePath = skillIconPath;
				break;
			case PointResourceType.SoulStoneMedium:
				iconPath = "thumb_soul_item_medium";
				usagePath = skillIconPath;
				break;
			case PointResourceType.SoulStoneLarge:
				iconPath = "thumb_soul_item_large";
				usagePath = skillIconPath;
				break;
			default:
				// An unknown type leaves both images as they were.
				return;
			}

			var texture = IconAtlasManager.I.GetItemIcon(iconPath);
			// A missing icon keeps the sprite already shown.
			if (texture != null) {
				icon.sprite = texture;
			}

			// The usage image is switched on only when a usage mark is found for this type,
			// and off otherwise, so a reused thumbnail drops an earlier soul-stone mark.
			var usageTexture = IconAtlasManager.I.GetCardThumbnailParts(usagePath);
			usageImage.enabled = false;
			if (!string.IsNullOrEmpty(usagePath) && usageTexture != null) {
				usageImage.sprite = usageTexture;
				usageImage.enabled = true;
			}
		}
	}
}

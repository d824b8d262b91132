/*
 * Describes the gacha lineup the player sees. Each Gacha has an end time, banner assets and a list
 * of variations. Each variation has its own cost type and draw limits. Banner assets load from
 * paths built on the zero-padded id, and IsAvailable combines the daily and total limits.
 */
using System.Collections.Generic;

namespace Minerel.Model
{
	public class PlayerGacha : PlayerModel
	{
		public List<Gacha> gachas { get; set; }
	}

	public class Gacha
	{
		public enum GachaCategory : int
		{
			Normal = 0,
			Ticket = 1,
		};

		/// <summary>
		/// {0:D7} pads the id to seven digits, so id 42 gives
		/// Gacha/0000042/gacha_banner_0000042_SA_rgb.
		/// </summary>
		private const string gachaBannerPath = "Gacha/{0:D7}/gacha_banner_{0:D7}_SA_rgb";

		public int id;
		public string title;
		public string description;
		public int? episodeId;
		public long endAt;
		public GachaCategory category;
		public List<GachaVariation> variations;

		public System.DateTime GetEndDate()
		{
			return TimeUtil.FromUnixTime(endAt);
		}

		public UnityEngine.Sprite GetBannerSprite()
		{
			return Minerel.Manager.ResourceManager.I.LoadObject<UnityEngine.Sprite>(string.Format(gachaBannerPath, id));
		}

		public UnityEngine.Material GetBannerMaterial()
		{
			var mat = new UnityEngine.Material(UnityEngine.Shader.Find("Custom/SpriteWithMask"));
			var tex = Minerel.Manager.ResourceManager.I.LoadObject<UnityEngine.Texture2D>(string.Format(gachaBannerPath, id));
			var texMask = Minerel.Manager.ResourceManager.I.LoadObject<UnityEngine.Texture>(string.Format("Gacha/{0:D7}/gacha_banner_{0:D7}_SA_mask", id));
			// If either the colour texture or the mask is missing, the method returns null.
			// Otherwise the mask goes into the shader's _MaskTex slot and the colour texture into
			// mainTexture.
			if (tex == null || texMask == null)
				return null;

			mat.mainTexture = tex;
			mat.SetTexture("_MaskTex", texMask);

			return mat;
		}
	}

	public class GachaVariation
	{
		public enum GachaVariationType : int
		{
			Single = 0,
			Multiple = 1,
			Daily = 2,
			Ticket = 3,
			SSRTicket = 4,
			SRTicket = 5,
			Element1Ticket = 6,
			Element2Ticket = 7,
			Element3Ticket = 8,
			Element4Ticket = 9,
			Element5Ticket = 10,
		}

		public enum ResourceType : int
		{
			Star = 0,
			GachaTicket = 1,
		}

		public int id;
		public GachaVariationType type;
		public ResourceType resourceType;
		public int? resourceId;
		public bool purchasedStarOnly;
		public int packCount;
		public int currentDiscount;
		public GachaDrawLimit drawLimits;

		/// <summary>
		/// True for the generic Ticket type and for every SSR, SR and element ticket type. Single,
		/// Multiple and Daily give false.
		/// </summary>
		public bool IsTicketOnlyGacha()
		{
			var list = new List<GachaVariationType>();
			list.Add(GachaVariationType.SSRTicket);
			list.Add(GachaVariationType.SRTicket);
			list.Add(GachaVariationType.Element1Ticket);
			list.Add(GachaVariationType.Element2Ticket);
			list.Add(GachaVariationType.Element3Ticket);
			list.Add(GachaVariationType.Element4Ticket);
			list.Add(GachaVariationType.Element5Ticket);
			list.Add(GachaVariationType.Ticket);
			return list.FindIndex(a => a == type) != -1;
		}

		public bool IsAvailable
		{
			get
			{
				// Needs at least one draw left today, and a total that is either null or nonzero.
				// Today 1 with total null is available; today 3 with total 0 is not.
				return drawLimits.today >= 1 && !(drawLimits.total != null && drawLimits.total == 0);
			}
		}
	}

	public class GachaDrawLimit
	{
		/// <summary>
		/// IsAvailable does not treat a null total as exhausted.
		/// </summary>
		public int? total;
		public int today;
	}
}

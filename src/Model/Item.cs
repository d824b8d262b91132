/*
 * Wraps the master record behind an owned item so callers can read its title and description and
 * fill a thumbnail without knowing the item kind. Item.GetMasterItem picks the master table by
 * itemType, looks up the id, and wraps the hit in the matching MasterItem subclass. Each of those
 * subclasses hands its record to ItemThumbnail.SetItem.
 */
using Minerel.GUI;
using Minerel.Model.Master;

namespace Minerel.Model
{
	public abstract class MasterItem
	{
		/// <summary>
		/// Subclasses pass the master record's own title and description here.
		/// </summary>
		public MasterItem(string title, string description)
		{
			this.title = title;
			this.description = description;
		}
		public string title { get; set; }
		public string description { get; set; }

		public abstract void SetThumbNail(ItemThumbnail t);
	}

	public class AwakeningMaterial : MasterItem
	{
		ItemAwakeningMaterial item_;
		public AwakeningMaterial(ItemAwakeningMaterial item) : base(item.title, item.description) { item_ = item; }
		public override void SetThumbNail(ItemThumbnail t) { t.SetItem(item_); }
	}

	public class GachaTicket : MasterItem
	{
		ItemGachaTicket item_;
		public GachaTicket(ItemGachaTicket item) : base(item.title, item.description) { item_ = item; }
		public override void SetThumbNail(ItemThumbnail t) { t.SetItem(item_); }
	}

	public class RecoverItem : MasterItem
	{
		ItemRecoverItem item_;
		public RecoverItem(ItemRecoverItem item) : base(item.title, item.description) { item_ = item; }
		public override void SetThumbNail(ItemThumbnail t) { t.SetItem(item_); }
	}

	public class UnknownItem : MasterItem
	{
		public UnknownItem() : base("unknown", "unknown") { }
		/// <summary>
		/// Leaves the thumbnail untouched, since there is no record to show.
		/// </summary>
		public override void SetThumbNail(ItemThumbnail t) { }
	}

	public class Item
	{
		public int itemId { get; set; }
		public ItemType itemType { get; set; }
		public int amount { get; set; }

		public MasterItem MasterItem()
		{
			return GetMasterItem(itemType, itemId);
		}

		/// <summary>
		/// A matching type whose table has no row for the id falls past the remaining checks. It
		/// then logs an error and returns an UnknownItem, so this method never returns null.
		/// </summary>
		public static MasterItem GetMasterItem(ItemType itemType, int itemId)
		{
			if (itemType == ItemType.AwakeningMaterial)
			{
				var awakeningMaterial = Manager.Master.ItemAwakeningMaterial.Get(itemId);
				if (awakeningMaterial != null)
				{
					return new AwakeningMaterial(awakeningMaterial);
				}
			}

			if (itemType == ItemType.GachaTicket)
			{
				var gachaTicket = Manager.Master.ItemGachaTicket.Get(itemId);
				if (gachaTicket != null)
				{
					return new GachaTicket(gachaTicket);
				}
			}

			if (itemType == ItemType.RecoverItem)
			{
				var recoverItem = Manager.Master.ItemRecoverItem.Get(itemId);
				if (recoverItem != null)
				{
					return new RecoverItem(recoverItem);
				}
			}

			UnityEngine.Debug.LogErrorFormat("アイテムのマスターが見つかりません。 itemType: {0} itemId:{1}", itemType, itemId);
			return new UnknownItem();
		}
	}
}

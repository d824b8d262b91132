/*
 * Turns a gift type string of the form "Kind::Sub" into a GiftableType plus a boxed sub-type enum,
 * then resolves the matching master record. GetMaster calls Parse first and casts that boxed
 * sub-type for Item and PointResource. Character and unrecognised kinds yield a bare new object.
 */
using System;
using System.Text.RegularExpressions;
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class GiftableTypeHelper
	{
		public static void Parse(string typeString, out GiftableType type, out object specific)
		{
			// "Item::RecoverItem" gives ["Item", "RecoverItem"]. With no separator there is one
			// element, and the sub-type string stays empty.
			var param = Regex.Split(typeString, "::");
			var typ = param[0];
			string specificString = "";
			if (param.Length == 2)
			{
				specificString = param[1];
			}
			// Names not in the enum become Unknown instead of making Enum.Parse throw.
			var giftableTypeWork = System.Enum.IsDefined(typeof(GiftableType), typ)
				? (GiftableType) System.Enum.Parse(typeof(GiftableType), typ)
				: GiftableType.Unknown;

			type = giftableTypeWork;
			// Character and unknown kinds keep this boxed int 0 as their sub-type, so GetMaster
			// must not cast it for them.
			specific = 0;
			switch (type)
			{
				case GiftableType.Character:
					break;
				case GiftableType.Item:
					// An empty or unrecognised sub-type name becomes ItemType.Unknown rather than
					// throwing.
					var itemTypeWork = System.Enum.IsDefined(typeof(ItemType), specificString) ? (ItemType) System.Enum.Parse(typeof(ItemType), specificString) : ItemType.Unknown;
					specific = itemTypeWork;
					break;
				case GiftableType.PointResource:
					var type2Work = System.Enum.IsDefined(typeof(PointResourceType), specificString)
						? (PointResourceType) System.Enum.Parse(typeof(PointResourceType), specificString)
						: PointResourceType.Unknown;
					specific = type2Work;
					break;
				default:
					break;
			}
		}

		public static object GetMaster(string typeString, int id)
		{
			GiftableType type;
			object other;
			Parse(typeString, out type, out other);

			Item item;
			switch (type)
			{
				case GiftableType.Character:
					return new object();
				case GiftableType.Item:
					item = new Item();
					item.itemType = (ItemType)other;
					item.itemId = id;
					return item.MasterItem();
				case GiftableType.PointResource:
					return PointResource.GetMaster((PointResourceType) other, id);
				default:
					return new object();
			}
		}
	}
}

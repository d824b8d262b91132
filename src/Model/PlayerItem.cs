/*
 * Keeps the player's item inventory, merging a new item into an existing stack with the same type
 * and id.
 */
using System.Collections.Generic;
using Minerel.Model;
using UnityEngine;

namespace Minerel.Model
{
	public class PlayerItem : PlayerModel
	{
		public List<Item> items { get; set; }

		public void AddItem(Item item)
		{
			// A match has its amount raised in place. Otherwise the passed object itself joins the
			// list.
			var invItem = GetByItemId(item.itemType, item.itemId);
			if (invItem != null)
			{
				invItem.amount += item.amount;
			}
			else
			{
				items.Add(item);
			}
		}
		public Item GetByItemId(ItemType type, int itemId)
		{
			return items.Find(a => { return a.itemType == type && a.itemId == itemId; });
		}
	}
}

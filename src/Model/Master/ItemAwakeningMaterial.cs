/*
 * Serializable master row for an awakening material item. It exposes its element as an enum and
 * loads its icon sprite by id.
 */
using System;
using UnityEngine;
using Minerel.Manager;
using Minerel.Model.Enum;

namespace Minerel.Model.Master
{
	[Serializable]
	public class ItemAwakeningMaterial : IMasterRecordKey
	{
		public int id;
		public string title;
		public string description;
		public int capacity;
		public int element;

		public int RecordKey { get { return this.id; } }

		public Element Element { get { return Character.IntToElement(this.element); } }

		public Sprite GetItemIconSprite()
        {
            // D4 pads id to at least four digits: id 7 asks for "thumb_material_item_0007", while
            // id 12345 keeps all five digits.
            return IconAtlasManager.I.GetItemIcon(string.Format("thumb_material_item_{0:D4}", id));
        }
	}
}

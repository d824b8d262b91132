/*
 * Shapes the shop data: a model holding a product list, where each product has a point-resource
 * price, a purchase cap, an end time and content that resolves to a master item.
 */
using System;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using Minerel.Model.Master;

namespace Minerel.Model
{
    public class ShopItemModel : PlayerModel
    {
        public List<ShopItemInfo> shopProducts { get; set; }
    }

    public class ShopItemInfo
    {
        public int id { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string pointResourceType { get; set; }
        public ulong pointResourceAmount { get; set; }
        public int totalCount { get; set; }
        public int boughtCount { get; set; }
        public long endAt { get; set; }
        public DateTime EndAt { get { return TimeUtil.FromUnixTime(endAt); } }
        public ShopItemContent content { get; set; }
        /// <summary>
        /// Shows the remaining purchases; with totalCount 5 and boughtCount 3 this is 2.
        /// </summary>
        public int PurchaseLimit { get { return totalCount - boughtCount; } }
        public bool IsPurchaseLimit()
        {
            // A totalCount of 0 is treated as uncapped and always returns false; otherwise 5
            // bought of 5 leaves 0, which gives true.
            if (totalCount == 0) return false;
            return PurchaseLimit < 1;
        }
    }

    public class ShopItemContent
    {
        public string giftableType { get; set; }
        public int giftableId { get; set; }
        public int amount { get; set; }
        public int characterLevel { get; set; }

        public MasterItem MasterItem()
        {
            GiftableType type;
            object itemType;
            // The parsed type is ignored. The boxed second output is unboxed to int and cast to
            // ItemType to look up giftableId.
            GiftableTypeHelper.Parse(giftableType, out type, out itemType);
            return Item.GetMasterItem((ItemType)(int)itemType, giftableId);
        }
    }
}

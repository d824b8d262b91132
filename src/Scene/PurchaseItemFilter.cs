/*
 * Splits shop items into those that match a category predicate and the rest. It builds that
 * predicate from a loose category name using prefix tests checked in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.Model;
using UnityEngine;

namespace Minerel.Scene
{
    public class PurchaseItemFilter
    {
        public static void Filter(List<ShopItemInfo> targetList, Func<ShopItemInfo,bool> predicate, out List<ShopItemInfo> includes,out List<ShopItemInfo> excludes)
        {
            includes = targetList.Where(predicate).ToList();
            // Except yields distinct items, so an item duplicated in targetList appears only once
            // in excludes.
            excludes = targetList.Except(includes).ToList();
        }

        public static Func<ShopItemInfo,bool> GetAmbiguousPredicate(string type)
        {
            if(type.StartsWith("All"))
            {
                return x => true;
            }

            if (type.StartsWith("AwakeningMaterial"))
            {
                return x => x.content.giftableType.EndsWith(type);
            }

            if (type.StartsWith("Item"))
            {

                return x => (x.content.giftableType.EndsWith("Item") || x.content.giftableType.EndsWith("GachaTicket"));
            }

            // Any other name must be a prefix of giftableType, e.g. "Character".
            return x => x.content.giftableType.StartsWith(type);
        }
    }
}

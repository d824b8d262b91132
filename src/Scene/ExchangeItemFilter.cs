/*
 * Splits a shop item list by a predicate and builds predicates that match items by giftable type
 * prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.Model;

namespace Minerel.Scene
{
	public class ExchangeItemFilter
	{
		public static void Filter(List<ShopItemInfo> targetList, Func<ShopItemInfo, bool> predicate, out List<ShopItemInfo> includes, out List<ShopItemInfo> excludes)
		{
			includes = targetList.Where(predicate).ToList();
			// Except uses set semantics, so excludes holds each remaining item once and drops any
			// duplicates from targetList.
			excludes = targetList.Except(includes).ToList();
		}

		public static Func<ShopItemInfo, bool> GetAmbiguousPredicate(string type)
		{
			// Any type starting with All matches every item; otherwise an item matches when its
			// giftableType starts with the given type.
			if (type.StartsWith("All"))
			{
				return arg => true;
			}
			else
			{
				return arg => arg.content.giftableType.StartsWith(type);
			}
		}
	}
}

/*
 * Splits gift lists by predicate for tabbed views. giftableList maps each giftable type string to
 * the tab that shows it. GetAmbiguousPredicate builds a tab-wide filter from that map, and
 * GetSpecificPredicate matches one exact type string. Filter applies either predicate to divide a
 * list into the gifts that match and the rest. A type string starting with "All" matches every
 * gift in both builders.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Model;

namespace Minerel.Scene.Gift
{
    using Gift = Minerel.Model.Gift;

    public class GiftListFilter
    {
        /// <summary>
        /// Pairs a giftable type string, written as a bare kind or kind::subtype, with the tab it
        /// belongs to.
        /// </summary>
        public struct GiftableDataSet
        {
            public string giftable;
            public TabMode attachedTab;

            public GiftableDataSet(string setGiftable, TabMode setTab)
            {
                giftable = setGiftable;
                attachedTab = setTab;
            }
        }

        /// <summary>
        /// Star and StarPiece go to the Star tab and Character to the Character tab; every other
        /// entry, including point resources such as ClubBudget and PocketMoney, goes to the Item
        /// tab.
        /// </summary>
        public static GiftableDataSet[] giftableList = {
            new GiftableDataSet("Character",TabMode.Character),
            new GiftableDataSet("Item::SuccessItem",TabMode.Item),
            new GiftableDataSet("Item::AwakeningMaterial",TabMode.Item),
            new GiftableDataSet("Item::GachaTicket",TabMode.Item),
            new GiftableDataSet("Item::RecoverItem",TabMode.Item),
            new GiftableDataSet("Item::PresentItem",TabMode.Item),
            new GiftableDataSet("PointResource::Star",TabMode.Star),
            new GiftableDataSet("PointResource::StarPiece",TabMode.Star),
            new GiftableDataSet("PointResource::ClubBudget",TabMode.Item),
            new GiftableDataSet("PointResource::PocketMoney",TabMode.Item),
            new GiftableDataSet("PointResource::SoulStoneLarge",TabMode.Item),
            new GiftableDataSet("PointResource::SoulStoneMedium",TabMode.Item),
            new GiftableDataSet("PointResource::SoulStoneSmall",TabMode.Item),
        };

        public static void Filter(List<Gift> targetList, System.Func<Gift, bool> predicate, out List<Gift> includes, out List<Gift> excludes)
        {
            includes = targetList.Where(predicate).ToList();
            // Except is a set difference: excludes holds the gifts not in includes, with
            // duplicates collapsed under the Gift type's equality.
            excludes = targetList.Except(includes).ToList();
        }

        public static System.Func<Gift, bool> GetAmbiguousPredicate(string type)
        {
            // This is a prefix test, so any string beginning with "All" matches everything.
            if (type.StartsWith("All"))
            {
                return arg => true;
            }
            else
            {
				List<string> conditional = new List<string>();
				foreach (var item in giftableList)
				{
					// This compares the tab enum's name, so type must be spelled like a TabMode
					// member. For example, "Star" collects Star and StarPiece, while an unknown
					// name leaves the list empty and matches no gift.
					if (item.attachedTab.ToString() == type)
					{
                        conditional.Add(item.giftable);
                    }
				}
				return arg => conditional.Contains(arg.giftableType);
            }
        }

        public static System.Func<Gift, bool> GetSpecificPredicate(string type)
        {
            if (type.StartsWith("All"))
            {
                return arg => true;
            }
            // Exact, case-sensitive match on the full string, e.g. "Item::GachaTicket"; a gift
            // whose giftableType is null throws here.
            return arg => arg.giftableType.Equals(type);
        }
    }
}

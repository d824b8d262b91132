/*
 * Returns a sorted copy of a gift list using a key selector and also supplies selectors for
 * creation time, id and received time. The list passed in is copied to an array first, so the
 * caller's list keeps its order.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Model;

namespace Minerel.Scene.Gift
{
    using Gift = Minerel.Model.Gift;

    public class GiftListSorter
    {
        public static List<Gift> Sort(List<Gift> targetList, System.Func<Gift, long> order, bool isDesc)
        {
            Gift[] targetArray = targetList.ToArray();

            if (isDesc)
            {
                // The id selector is passed as a second key alongside the chosen order.
                targetArray.SortDesc(order, GetOrderById());
            }
            else
            {
                targetArray.SortAsc(order, GetOrderById());
            }

            var outcome = targetArray.ToList();
            return outcome;
        }

        public static System.Func<Gift, long> GetOrderByCreatedAt()
        {
            // createdAt holds Unix time as text; long.Parse throws on empty or non-numeric text,
            // and the resulting ticks order gifts the same way the seconds do.
            return arg => TimeUtil.FromUnixTime(long.Parse(arg.createdAt)).Ticks;
        }

        public static System.Func<Gift, long> GetOrderById()
        {
            return arg => (long)arg.id;
        }

        public static System.Func<Gift, long> GetOrderByReceivedAt()
        {
            return arg => TimeUtil.FromUnixTime(long.Parse(arg.receivedAt)).Ticks;
        }
    }
}

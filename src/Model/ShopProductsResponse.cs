/*
 * Groups a user with lists of characters and items in one PlayerModel payload.
 */
using System.Collections.Generic;

namespace Minerel.Model
{
    public class ShopProductsResponse : PlayerModel
    {
        public User user { get; set; }
        public List<Character> characters { get; set; }
        public List<Item> items { get; set; }
    }
}

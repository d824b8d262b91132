/*
 * Player model carrying a user plus lists of characters and items.
 */
using Minerel.Model;
using System.Collections.Generic;
namespace Minerel.Iap
{
    public class IapVerifyReceiptResponse : PlayerModel
    {
        public User user { get; set; }

        public List<Character> characters { get; set; }

        public List<Item> items { get; set; }
    }
}

/*
 * Sells a fixed lineup of cards, each of which can be bought once. Products keep their lineup
 * index, and that index is how GetProduct and Purchase select them. Purchase marks a product and
 * appends it to the history, which GetProduct and CheckBuyableProductExsit then honour.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Model;

namespace Minerel.SuccessCardGame
{
    /// <summary>
    /// カードショップ。各商品は一度だけ購入できる
    /// </summary>
    public class SuccessCardGameShop : ISuccessCardShop
    {
        public class SuccessCardGameShopProduct
        {
            public SuccessCardGameShopProduct(SuccessPlanningCard card)
            {
                CardModel = card;
            }

            public SuccessPlanningCard CardModel { get; private set; }

            /// <summary>
            /// Only code in the same assembly can set this; within the shop, only Purchase does.
            /// </summary>
            public bool Purchased { get; internal set; }
        }

        private readonly List<SuccessCardGameShopProduct> _lineup;
        private readonly List<SuccessCardGameShopProduct> _history = new List<SuccessCardGameShopProduct>();

        public SuccessCardGameShop(IEnumerable<SuccessPlanningCard> lineup)
        {
            // The order of the given cards fixes each product's index.
            _lineup = lineup.Select(card => new SuccessCardGameShopProduct(card)).ToList();
        }

        public int ProductsCount
        {
            get { return _lineup.Count; }
        }

        public IList<SuccessCardGameShopProduct> Lineup
        {
            // The wrapper rejects changes to the list, but the products inside are the shop's own,
            // shared objects.
            get { return _lineup.AsReadOnly(); }
        }

        public IEnumerable<SuccessCardGameShopProduct> History
        {
            get { return _history; }
        }

        /// <summary>
        /// 未購入の商品で、スコアが値段に足りているものがあるか
        /// </summary>
        public bool CheckBuyableProductExsit(SuccessCardScore score)
        {
            // Affordability is checked per stat through IsEnoughOf, not by total, so a high total
            // with one stat short does not count.
            return _lineup.Any(p => !p.Purchased && score.IsEnoughOf(p.CardModel.GetPrice()));
        }

        /// <summary>
        /// 山札に加えるカードを返す。範囲外か購入済みならnull
        /// </summary>
        public SuccessPlanningCard GetProduct(int index)
        {
            // Out-of-range and already-purchased indexes both give null, and callers must handle
            // it.
            if (index < 0 || index >= _lineup.Count || _lineup[index].Purchased)
            {
                return null;
            }
            // The card returned comes from CopyAsProduct.
            return _lineup[index].CardModel.CopyAsProduct();
        }

        public void Purchase(int index)
        {
            var product = _lineup[index];
            product.Purchased = true;
            // The history grows in purchase order, and History returns it in that order.
            _history.Add(product);
        }
    }
}

/*
 * Gives screens a read-only view of the card shop: its size, its lineup and the order of
 * purchases.
 */
using System.Collections.Generic;

namespace Minerel.SuccessCardGame
{
    /// <summary>
    /// 画面から見たカードショップ
    /// </summary>
    public interface ISuccessCardShop
    {
        int ProductsCount { get; }

        /// <summary>
        /// Purchased products stay in the lineup at the same index and are marked by their
        /// Purchased flag.
        /// </summary>
        IList<SuccessCardGameShop.SuccessCardGameShopProduct> Lineup { get; }

        /// <summary>
        /// 購入した順の商品
        /// </summary>
        IEnumerable<SuccessCardGameShop.SuccessCardGameShopProduct> History { get; }
    }
}

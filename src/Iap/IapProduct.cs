using UnityEngine;
using System.Text.RegularExpressions;
using Minerel.Model;
using Minerel.Manager;
using System.Collections.Generic;
using System;

namespace Minerel.Iap
{
    public class IapProductList : PlayerModel
    {
        /// <summary>
        /// Shopスターショップ商品情報
        /// </summary>
        public List<IapProduct> shopStarProducts;
    }

    /// <summary>
    /// Server-sent offer; currency and price are overwritten by store data in
    /// OnProductListRequestSucceeded.
    /// </summary>
    public class IapProduct
    {
        /// <summary>
        /// Removes every character that is not a digit or a dot, e.g. "$1,299.00" becomes
        /// "1299.00".
        /// </summary>
        private static readonly Regex rgx = new Regex("[^.0-9]");

        /// <summary>
        /// 商品名
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 商品詳細
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 商品ID
        /// </summary>
        public string productId { get; set; }

        /// <summary>
        /// 交換クリスタル数
        /// </summary>
        public int quantity { get; set; }

        /// <summary>
        /// 「+○%」で表示されるボーナス率を取得する場合は、additionalQuantityとquantityから求められる
        /// </summary>
        public int additionalQuantity { get; set; }

        /// <summary>
        /// 金額
        /// </summary>
        public string price { get; set; }

        /// <summary>
        /// 商品の有効期限
        /// </summary>
        public long expiredAt { get; set; }

        /// <summary>
        /// 購入回数に制限がある商品の場合に表示される購入回数の上限値
        /// </summary>
        public int totalCount { get; set; }

        /// <summary>
        /// 現在の購入回数
        /// </summary>
        public int boughtCount { get; set; }

        /// <summary>
        /// 「本日限定」などの見出しを表示するには表示
        /// </summary>
        public bool displaySaleIcon { get; set; }

        /// <summary>
        /// セット販売の商品かどうか。trueならば、このクラスにあるキー情報は全て必要ありません。
        /// </summary>
        public bool isPackageDeal { get; set; }

        /// <summary>
        /// 通貨コード
        /// </summary>
        public string currency { get; set; }

        /// <summary>
        /// thumbnailのsprite名
        /// </summary>
        public string iconImagePath { get; set; }

        public Sprite GetThumbnailSprite()
        {
            return PersistentSingleton<IconAtlasManager>.I.GetItemIcon(this.iconImagePath);
        }

        /// <summary>
        /// 金額のみ
        /// </summary>
        public string NumberPrice { get {
                // Thousands separators vanish, and decimal commas vanish too: "1,99 €" becomes
                // "199", which changes the value. Throws when price is null.
                return rgx.Replace(price, string.Empty);
            } }
            
    }
}

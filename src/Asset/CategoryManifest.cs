using System.Collections.Generic;

namespace Minerel.Asset
{
    /// <summary>
    /// カテゴリ管理クラス
    /// </summary>
    [System.Serializable]
    public class CategoryManifest
    {
        #region グローバル変数の宣言・初期化

        /// <summary>
        /// 情報リスト
        /// </summary>
        public List<AssetInformation> infoList { get; set; }

        #endregion グローバル変数の宣言・初期化
    }
}

using System.Collections.Generic;

namespace Minerel.Asset
{
    /// <summary>
    /// カテゴリ管理クラス
    /// </summary>
    [System.Serializable]
    public class IndexManifest
    {
        #region グローバル変数の宣言・初期化

        /// <summary>
        /// カテゴリリスト
        /// </summary>
        public List<string> categories { get; set; }

        #endregion グローバル変数の宣言・初期化
    }
}

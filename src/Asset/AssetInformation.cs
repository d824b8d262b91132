using System.Collections.Generic;

namespace Minerel.Asset
{
    /// <summary>
    /// Serializable metadata for one bundle; originalPaths and resourcePaths are read as parallel
    /// lists matched by index.
    /// </summary>
    [System.Serializable]
    public class AssetInformation
    {
        #region グローバル変数の宣言・初期化

        /// <summary>
        /// ディレクトリ名
        /// </summary>
        public string category { get; set; }
        /// <summary>
        /// ファイル名
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// ハッシュ値
        /// </summary>
        public string hash { get; set; }
        /// <summary>
        /// ファイルサイズ
        /// </summary>
        public long fileSize { get; set; }
        /// <summary>
        /// シート名リスト
        /// </summary>
        public List<string> originalPaths { get; set; }
        /// <summary>
        /// シートパスリスト
        /// </summary>
        public List<string> resourcePaths { get; set; }
        /// <summary>
        /// 依存関係
        /// </summary>
        public List<string> dependings { get; set; }
        /// <summary>
        /// カテゴリ + "/" + ファイル名
        /// </summary>
        public string AssetBundlePath
        {
            get
            {
                // Null category or name concatenates as empty, so a missing category yields a path
                // starting with "/".
                return category + "/" + name;
            }
        }
        /// <summary>
        /// ServerPathを返す
        /// </summary>
        public string ServerPath
        {
            get
            {
                return AssetBundleRuntimeSettings.RemoteAssetPath(category, name);
            }
        }
        #endregion グローバル変数の宣言・初期化

        #region publicメソッド

        /// <summary>
        /// ResourcePathからOriginalPathを取得する
        /// </summary>
        /// <param name="resourcePath"> ローカルパス</param>
        /// <returns> ローカルパス or String.Empty</returns>
        public string ResourcePathToOrigialPath(string resourcePath)
        {
            // Exact, case-sensitive match; the first matching entry wins if resourcePaths holds
            // duplicates.
            int resourcePathIndex = resourcePaths.FindIndex(a => a.Equals(resourcePath));
            // 見つからなかった場合
            if (resourcePathIndex < 0 || originalPaths.Count <= resourcePathIndex)
            {
                return string.Empty;
            }
            return originalPaths[resourcePathIndex];
        }
        /// <summary>
        /// 依存関係が存在しているかを返す
        /// </summary>
        /// <returns> 結果 </returns>
        public bool HasDependingBundles()
        {
            // A null dependency list counts as having no dependencies.
            return dependings != null && dependings.Count > 0;
        }
        #endregion publicメソッド
    }
}

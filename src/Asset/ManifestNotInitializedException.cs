/*
 * Exception for a manifest that is not initialized; the parameterless constructor supplies a fixed
 * default message, the other takes a custom one.
 */
using System;

namespace Minerel.Asset
{
    /// <summary>
    /// マニフェストが初期化できないときに使用する例外
    /// </summary>
    public class ManifestNotInitializedException : InvalidOperationException
    {
        #region コンストラクタ
        public ManifestNotInitializedException() : this("マニフェストが初期化されていません")
        { }
        public ManifestNotInitializedException(string message) : base(message)
        { }
        #endregion コンストラクタ
    }
}

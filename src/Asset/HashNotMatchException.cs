/*
 * Exception raised when a downloaded file's hash does not match; the parameterless constructor
 * passes a fixed default message on.
 */
using System;

namespace Minerel.Asset
{
    /// <summary>
    /// ハッシュ値が一致しない場合の例外
    /// </summary>
    public class HashNotMatchException : InvalidOperationException
    {
        #region コンストラクタ
        public HashNotMatchException() : this("ダウンロードしたファイルが壊れています")
        { }
        public HashNotMatchException(string message) : base(message)
        { }
        #endregion コンストラクタ
    }
}

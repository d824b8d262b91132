/*
 * Exception for a manifest that failed to deserialize; the parameterless constructor forwards a
 * fixed default message to the message constructor.
 */
using System;

namespace Minerel.Asset
{
    /// <summary>
    /// マニフェストデシリアライズに失敗したときの例外
    /// </summary>
    public class ManifestDeserializeException : InvalidOperationException
    {
        #region コンストラクタ
        public ManifestDeserializeException() : this("マニフェストの変換に失敗しました")
        { }
        public ManifestDeserializeException(string message) : base(message)
        { }
        #endregion コンストラクタ
    }
}

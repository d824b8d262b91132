/*
 * Exception for insufficient free storage; the parameterless constructor forwards a fixed default
 * message to the constructor taking a message.
 */
using System;

namespace Minerel.Asset
{
    /// <summary>
    /// 容量が足りない場合
    /// </summary>
    public class StorageCapacityException : InvalidOperationException
    {
        #region コンストラクタ
        public StorageCapacityException() : this("ストレージ容量に十分な空きがありません")
        { }
        public StorageCapacityException(string message) : base(message)
        { }
        #endregion コンストラクタ
    }
}

using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// 送球方法マスタモデル
    /// </summary>
    [Serializable]
    public class ThrowingForm : IMasterRecordKey
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id;

        /// <summary>
        /// 送球タイプの名称。mst.characters.ThrowingTypeから参照する。
        /// "overhand" "three_fourths" "side_arm" "underhand"
        /// </summary>
        public string title;

        /// <summary>
        /// Parameterless constructor for deserialization. The title holds a key string, which must
        /// match the values the comment above lists.
        /// </summary>
        public ThrowingForm()
        {
        }

        /// <summary>
        /// マスタ・リポジトリが使用するIDを取得する
        /// </summary>
        public int RecordKey => this.id;
    }
}

/*
 * Master row naming a batting form, found by its id through RecordKey.
 */
using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// 打撃フォームマスタモデル
    /// </summary>
    [Serializable]
    public class BattingForm : IMasterRecordKey
    {
        public int id;
        public string title;

        public int RecordKey => this.id;
    }
}

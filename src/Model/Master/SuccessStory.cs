using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// 育成ストーリーマスタモデル; the id is the story id.
    /// </summary>
    [Serializable]
    public class SuccessStory : IMasterRecordKey
    {
        public int id;
        public string title;

        public int RecordKey => this.id;
    }
}

using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// A live-comment line. conditionType names the table that conditionId indexes.
    /// </summary>
    [Serializable]
    public class MatchLiveComment : IMasterRecordKey
    {
        public int id;
        public int conditionId;
        /// <summary>
        /// Must stay consistent with conditionId, because the pair selects the condition row.
        /// </summary>
        public string conditionType;
        public string comment;

        public MatchLiveComment()
        {
        }

        public int RecordKey => this.id;
    }
}

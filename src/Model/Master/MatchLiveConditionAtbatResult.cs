using System;
using Minerel.Manager;

namespace Minerel.Model.Master
{
    /// <summary>
    /// Conditions for a comment on an at-bat result.
    /// </summary>
    [Serializable]
    public class MatchLiveConditionAtbatResult : IMasterRecordKey
    {
        public int id;
        /// <summary>
        /// Stored as an int flag rather than a bool.
        /// </summary>
        public int offenceFlag;
        public int atbatResult;

        public MatchLiveConditionAtbatResult()
        {
        }

        public int RecordKey => this.id;
    }
}

using System;
using Minerel.Manager;

namespace Minerel.Model.Master
{
    /// <summary>
    /// Conditions for the match-start comment.
    /// </summary>
    [Serializable]
    public class MatchLiveConditionStart : IMasterRecordKey
    {
        public int id;
        /// <summary>
        /// Stored as an int flag rather than a bool.
        /// </summary>
        public int promotionFlag;

        public MatchLiveConditionStart()
        {
        }

        public int RecordKey => this.id;
    }
}

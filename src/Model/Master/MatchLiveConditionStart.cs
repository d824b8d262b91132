using System;
using System.Linq;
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

        /// <summary>
        /// Id of the first condition with this flag, or 0 when none matches.
        /// </summary>
        public static int SelectConditionId(int promotionFlag)
        {
            return Manager.Master.MatchLiveConditionStart
                .Where(a => a.promotionFlag == promotionFlag)
                .Select(a => a.id)
                .FirstOrDefault();
        }
    }
}

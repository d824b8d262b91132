using System;
using System.Linq;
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

        /// <summary>
        /// Id of the condition for this side (1 offence, 0 defence) and result, or 0 when none
        /// matches.
        /// </summary>
        public static int SelectConditionId(int offenceFlag, int atbatResult)
        {
            return Manager.Master.MatchLiveConditionAtbatResult
                .Where(a => a.offenceFlag == offenceFlag && a.atbatResult == atbatResult)
                .Select(a => a.id)
                .FirstOrDefault();
        }
    }
}

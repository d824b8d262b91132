/*
 * Serializable evaluation row keyed by id, grouped by groupId, tagged with playType and unitType,
 * and carrying an integer coefficient and priority.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class MatchGradeEvaluate : IMasterRecordKey
    {
        public int id;
        public int groupId;
        public string title;
        public int playType;
        public int unitType;
        public int priority;
        public int coefficient;

        public MatchGradeEvaluate()
        {
        }

        public int RecordKey => this.id;
    }
}

/*
 * Serializable win condition row keyed by id: an int conditionType with a single value1 parameter.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class MatchWinCondition : IMasterRecordKey
    {
        public int id;
        public int conditionType;
        public int value1;

        public MatchWinCondition()
        {
        }

        public int RecordKey => this.id;
    }
}

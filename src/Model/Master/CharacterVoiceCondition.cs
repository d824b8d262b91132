/*
 * Master record of a condition string and its priority number, keyed by id.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class CharacterVoiceCondition : IMasterRecordKey
    {
        public int id;
        public string condition;
        public int priority;

        public int RecordKey => id;
    }
}

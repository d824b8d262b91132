using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// A character an awakening consumes.
    /// </summary>
    [Serializable]
    public class AwakeningCharacterRequirement : IMasterRecordKey
    {
        public int id;
        public int awakeningId;
        public int characterId;

        public int RecordKey => id;
    }
}

using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// An awakening material item and the amount an awakening consumes.
    /// </summary>
    [Serializable]
    public class AwakeningMaterialRequirement : IMasterRecordKey
    {
        public int id;
        public int awakeningId;
        public int awakeningMaterialId;
        public int amount;

        public int RecordKey => id;
    }
}

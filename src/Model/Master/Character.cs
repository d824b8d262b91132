using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class Character : IMasterRecordKey
    {
        public int id;

        public int RecordKey { get { return this.id; } }
    }
}

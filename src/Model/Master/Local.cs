/*
 * Minimal serializable master record of an id and a title, keyed by id.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class Local : IMasterRecordKey
    {
        public int id;
        public string title;

        public Local()
        {
        }

        public int RecordKey => this.id;
    }
}

/*
 * Serializable master record for a recovery item; its id doubles as RecordKey, and no field is
 * checked or computed.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class ItemRecoverItem : IMasterRecordKey
    {
        public int id;
        public string title;
        public string description;
        public int effectValue;
        public int capacity;

        public ItemRecoverItem()
        {

        }

        public int RecordKey => this.id;
    }
}

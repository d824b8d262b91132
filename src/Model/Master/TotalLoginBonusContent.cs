/*
 * Serializable row keyed by id that pairs a giftableType and a giftableId with an amount under a
 * totalLoginBonusId, mirroring LoginBonusContent.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class TotalLoginBonusContent : IMasterRecordKey
    {
        public int id;
        public int totalLoginBonusId;
        public int giftableId;
        public string giftableType;
        public int amount;

        public TotalLoginBonusContent()
        {
        }

        public int RecordKey => this.id;
    }
}

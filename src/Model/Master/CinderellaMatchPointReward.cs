/*
 * Master record of a reward step: title, youth rank, required total yell, and the giftable id,
 * type and quantity handed out.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class CinderellaMatchPointReward : IMasterRecordKey
    {
        public int id;
        public string title;
        public int youthRank;
        public int requireTotalYell;
        public int giftableId;
        public string giftableType;
        public int quantity;

        public int RecordKey => this.id;
    }
}

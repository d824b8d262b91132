/*
 * Master row of a ranking's cumulative-point reward: the points it needs, the gift named by
 * giftableType and giftableId, and its quantity.
 */
using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// ランキングの累計ポイント報酬
    /// </summary>
    [Serializable]
    public class RankingPointReward : IMasterRecordKey
    {
        public int id;
        public int rankingId;
        public string title;
        public int requireTotalRankingPoint;
        public string giftableType;
        public int giftableId;
        public int quantity;

        public RankingPointReward()
        {
        }

        public int RecordKey => this.id;
    }
}

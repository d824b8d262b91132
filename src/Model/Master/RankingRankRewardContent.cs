/*
 * Master row of one gift within a rank-reward tier; sheetId points at the RankingRankRewardSheet
 * row's id, and amount is how many are given.
 */
using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// 順位報酬の段 (RankingRankRewardSheet) ごとの報酬
    /// </summary>
    [Serializable]
    public class RankingRankRewardContent : IMasterRecordKey
    {
        public int id;
        public int sheetId;
        public string giftableType;
        public int giftableId;
        public int amount;

        public RankingRankRewardContent()
        {
        }

        public int RecordKey => this.id;
    }
}

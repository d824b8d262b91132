/*
 * Master row of one rank-reward tier of a ranking; its gifts are the content rows whose sheetId
 * equals this id.
 */
using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// ランキングの順位報酬の段。rankingNumber 位からが対象
    /// </summary>
    [Serializable]
    public class RankingRankRewardSheet : IMasterRecordKey
    {
        public int id;
        public int rankingId;
        public int rankingNumber;

        public RankingRankRewardSheet()
        {
        }

        public int RecordKey => this.id;
    }
}

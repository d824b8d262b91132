/*
 * Master row of a ranking score bonus, carrying only the id that serves as its key.
 */
using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// ランキングのスコアボーナス
    /// </summary>
    [Serializable]
    public class RankingScoreBonus : IMasterRecordKey
    {
        public int id;

        public RankingScoreBonus()
        {
        }

        public int RecordKey => this.id;
    }
}

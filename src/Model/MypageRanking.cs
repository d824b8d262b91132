namespace Minerel.Model
{
    /// <summary>
    /// The ranking event the home page's ranking button shows.
    /// </summary>
    public class MypageRanking
    {
        public uint rankingId;
        /// <summary>
        /// Whether the results have been counted, once play has ended.
        /// </summary>
        public bool isAggregated;
    }
}

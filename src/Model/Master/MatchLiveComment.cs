/*
 * Serializable live-commentary row keyed by id, plus a static picker that filters the loaded
 * MatchLiveComment table by condition type and id.
 */
using System;
using System.Linq;

namespace Minerel.Model.Master
{
    [Serializable]
    public class MatchLiveComment : IMasterRecordKey
    {
        public int id;
        public int conditionId;
        public string conditionType;
        public string comment;

        public MatchLiveComment()
        {
        }

        public int RecordKey => this.id;

        /// <summary>
        /// Picks one comment at random among those of this type and condition; empty when none.
        /// </summary>
        public static string SelectCommentRandom(string conditionType, int conditionId)
        {
            // ToList materialises the filter once, so the count check and the index below see the
            // same rows; the whole table is scanned on each call.
            var comments = Manager.Master.MatchLiveComment
                .Where(a => a.conditionType == conditionType && a.conditionId == conditionId)
                .ToList();
            // Without this guard, Random.Range(0, 0) would give 0 and indexing the empty list
            // would throw.
            if (comments.Count == 0)
            {
                return string.Empty;
            }
            // The int overload of Range excludes its upper bound, so with 3 matches the index is
            // 0, 1 or 2.
            return comments[UnityEngine.Random.Range(0, comments.Count)].comment;
        }
    }
}

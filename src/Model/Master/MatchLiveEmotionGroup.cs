/*
 * Serializable row keyed by id that maps a pointDiffFrom to pointDiffTo band onto a groupId;
 * nothing here performs the lookup.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class MatchLiveEmotionGroup : IMasterRecordKey
    {
        public int id;
        public int groupId;
        public int pointDiffFrom;
        public int pointDiffTo;

        public MatchLiveEmotionGroup()
        {
        }

        public int RecordKey => this.id;
    }
}

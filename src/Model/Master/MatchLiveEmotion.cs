/*
 * Serializable row keyed by id that holds one message under a groupId, a field that
 * MatchLiveEmotionGroup also carries.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class MatchLiveEmotion : IMasterRecordKey
    {
        public int id;
        public int groupId;
        public string message;

        public MatchLiveEmotion()
        {
        }

        public int RecordKey => this.id;
    }
}

/*
 * Master record linking a voice file to a character profile and a voice condition, both by id.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class CharacterProfileVoice : IMasterRecordKey
    {
        public int id;
        public int characterProfileId;
        public int characterVoiceConditionId;
        public string file;

        public int RecordKey => id;
    }
}

/*
 * Master record pairing a serif text with a character profile id, a soundId and a cueId.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class CharacterSerifInVoice : IMasterRecordKey
    {
        public int id;
        public int characterProfileId;
        public int soundId;
        public int cueId;
        public string serif;

        public int RecordKey => id;
    }
}

using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// Ties one card's sound id and one voice condition to a voice file.
    /// </summary>
    [Serializable]
    public class CharacterCardVoice : IMasterRecordKey
    {
        public int id;
        public int soundId;
        public int characterVoiceConditionId;
        public string file;

        public int RecordKey => id;
    }
}

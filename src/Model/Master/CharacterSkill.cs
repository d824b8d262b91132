/*
 * Master record assigning a skill to a character by their ids, with an isInborn flag.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class CharacterSkill : IMasterRecordKey
    {
        public int id;
        public int characterId;
        public int skillId;
        public bool isInborn;

        public int RecordKey => id;
    }
}

/*
 * Master record of a character's profile texts and numbers keyed by id, with FullName joining the
 * two name parts.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class CharacterProfile : IMasterRecordKey
    {
        public int id;
        public string lastName;
        public string firstName;
        public string englishLastName;
        public string englishFirstName;
        public string cvActor;
        public int schoolGrade;
        public int schoolClass;
        public string threeSize;
        public string birthday;
        public string bloodType;
        public string interest;
        public string dream;
        public string description;

        public int RecordKey => id;

        /// <summary>
        /// lastName comes first, then one space, then firstName; a null part counts as empty in C#
        /// concatenation, so a null lastName with firstName "B" gives " B".
        /// </summary>
        public string FullName => lastName + " " + firstName;
    }
}

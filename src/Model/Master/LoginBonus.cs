/*
 * Serializable login bonus row keyed by id; loginBonusType stays a raw string and scheduleId a
 * plain int.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class LoginBonus : IMasterRecordKey
    {
        public int id;
        public string title;
        public string loginBonusType;
        public int scheduleId;

        public LoginBonus()
        {
        }

        public int RecordKey => this.id;
    }
}

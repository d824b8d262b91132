/*
 * Serializable row keyed by id that pairs a giftableType string and a giftableId with an amount,
 * under a loginBonusPanelId.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class LoginBonusContent : IMasterRecordKey
    {
        public int id;
        public int loginBonusPanelId;
        public int giftableId;
        public string giftableType;
        public int amount;

        public LoginBonusContent()
        {
        }

        public int RecordKey => this.id;
    }
}

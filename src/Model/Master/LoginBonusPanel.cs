/*
 * Serializable row keyed by id that places a panel by panelNumber under the sheet given by
 * loginBonusSheetId.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class LoginBonusPanel : IMasterRecordKey
    {
        public int id;
        public int loginBonusSheetId;
        public int panelNumber;

        public LoginBonusPanel()
        {

        }

        public int RecordKey => this.id;
    }
}

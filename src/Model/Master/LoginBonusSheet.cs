/*
 * Serializable row keyed by id that numbers a sheet by sheetNumber under the given loginBonusId.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class LoginBonusSheet : IMasterRecordKey
    {
        public int id;
        public int loginBonusId;
        public int sheetNumber;

        public LoginBonusSheet()
        {
        }

        public int RecordKey => this.id;
    }
}

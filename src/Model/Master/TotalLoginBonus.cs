/*
 * Serializable cumulative login bonus row keyed by id, holding a title and a loginDaysCount value.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class TotalLoginBonus : IMasterRecordKey
    {
        public int id;
        public string title;
        /// <summary>
        /// 累計ログイン日数
        /// </summary>
        public int loginDaysCount;

        public TotalLoginBonus()
        {
        }

        public int RecordKey => this.id;
    }
}

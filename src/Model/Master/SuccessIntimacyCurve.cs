using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// サクセスの親密度カーブマスタ
    /// </summary>
    [Serializable]
    public class SuccessIntimacyCurve : IMasterRecordKey
    {
        /// <summary>
        /// totalPoint is cumulative. For example, rows 0→1 and 30→2 mean that 30 total points give
        /// intimacy 2.
        /// </summary>
        public int id;
        
        /// <summary>
        /// 必要ポイント累計
        /// </summary>
        public int totalPoint;

        /// <summary>
        /// 親密度数値
        /// </summary>
        public int intimacy;
        
        /// <summary>
        /// Keyed by id. Rows should be ordered by totalPoint for a threshold lookup.
        /// </summary>
        public int RecordKey => this.id;

    }
}

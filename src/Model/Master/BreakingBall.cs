/*
 * Master row naming a breaking ball, found by its id through RecordKey.
 */
using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// 変化球マスタモデル
    /// </summary>
    [Serializable]
    public class BreakingBall : IMasterRecordKey
    {
        public int id;
        public string title;

        public int RecordKey { get { return this.id; } }
    }
}

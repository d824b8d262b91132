using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// 限界突破マスタモデル: what one limit-break point adds to each status.
    /// </summary>
    [Serializable]
    public class CharacterExcess : IMasterRecordKey
    {
        public int id;
        public int meet;
        public int power;
        public int agility;
        public int defence;
        public int ballSpeed;
        public int accuracy;
        public int stamina;

        public int RecordKey => id;
    }
}

using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// 目覚めマスタモデル: awakening baseCharacterId gives resultCharacterId, for the club budget
    /// and the requirements that point at this id.
    /// </summary>
    [Serializable]
    public class Awakening : IMasterRecordKey
    {
        public int id;
        public int baseCharacterId;
        public int resultCharacterId;
        public int clubBudgetRequirement;

        public int RecordKey => id;
    }
}

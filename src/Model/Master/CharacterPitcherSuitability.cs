/*
 * Master record of starter, relief and stopper values keyed by id, copied into PitcherSuitability
 * by CharacterPitcherStatus.ToModel.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class CharacterPitcherSuitability : IMasterRecordKey
    {
        public int id;
        public int starter;
        public int relief;
        public int stopper;

        public int RecordKey => id;
    }
}

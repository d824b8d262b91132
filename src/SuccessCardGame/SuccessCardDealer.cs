/*
 * Chooses shuffle steps each time the deck is rebuilt, and can replay steps given through
 * AddHistory. _history holds every entry, dealt or not, and _dealtCount marks the next one to
 * replay. Once the given entries are used up, Deal draws new random steps and appends them, so
 * PublishHistory always returns the full sequence in dealing order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Minerel.SuccessCardGame
{
    /// <summary>
    /// 山札を作り直すたびにシャッフルの手順を決める。
    /// 配った手順は履歴に残し、履歴が与えられていればその通りに配る(ゲーム再開用)。
    /// </summary>
    public class SuccessCardDealer
    {
        public enum ShuffleType
        {
            Riffle,
            Hindu,
            Dealer,
        }

        public class DealerHistoryItem
        {
            public ShuffleType[] shuffleTypes;

            public DealerHistoryItem()
            {
                shuffleTypes = new ShuffleType[0];
            }

            public DealerHistoryItem(IEnumerable<ShuffleType> shuffleTypes)
            {
                this.shuffleTypes = shuffleTypes.ToArray();
            }
        }

        private readonly List<DealerHistoryItem> _history = new List<DealerHistoryItem>();
        /// <summary>
        /// 次に配る履歴の位置。これより後ろは与えられたがまだ配っていない履歴
        /// </summary>
        private int _dealtCount;

        public void Clear()
        {
            // Clearing both fields together keeps _dealtCount from pointing past the end of the
            // list.
            _history.Clear();
            _dealtCount = 0;
        }

        public void AddHistory(IEnumerable<DealerHistoryItem> history)
        {
            // Null entries are dropped, and the rest are appended after any entries already held,
            // dealt or not.
            _history.AddRange(history.Where(h => h != null));
        }

        /// <summary>
        /// 配った手順とまだ配っていない手順を、配る順に返す
        /// </summary>
        public DealerHistoryItem[] PublishHistory()
        {
            return _history.ToArray();
        }

        /// <summary>
        /// 履歴が残っていればその手順を、なければcount回分の手順を新たに決めて返す
        /// </summary>
        public ShuffleType[] Deal(int count)
        {
            // Given two stored entries and no deals yet, the first two calls return those entries
            // and ignore count, and the third draws new steps.
            if (_dealtCount < _history.Count)
            {
                // The stored array itself is returned, not a copy.
                return _history[_dealtCount++].shuffleTypes;
            }

            var shuffleTypes = new ShuffleType[count];
            for (var i = 0; i < count; i++)
            {
                // Range with integer bounds excludes the upper bound, so it yields 0 to 2, one
                // value for each of the three shuffle types.
                shuffleTypes[i] = (ShuffleType)UnityEngine.Random.Range(0, 3);
            }
            _history.Add(new DealerHistoryItem(shuffleTypes));
            // The new entry counts as dealt at once, so _dealtCount again equals the number of
            // entries.
            _dealtCount++;
            return shuffleTypes;
        }
    }
}

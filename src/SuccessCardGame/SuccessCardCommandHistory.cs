/*
 * Records card-game operations in the order they are made, as a type and its integer arguments.
 * SuccessCardResumeAuthority replays these items in that order to rebuild a position.
 */
using System.Collections.Generic;

namespace Minerel.SuccessCardGame
{
    /// <summary>
    /// カードゲームで行った操作の履歴(ゲーム再開とサーバーでの検証用)
    /// </summary>
    public class SuccessCardCommandHistory
    {
        public enum CommandType
        {
            UseHand,
            Buy,
            Match,
        }

        public class CommandHistoryItem
        {
            /// <summary>
            /// On replay, UseHand passes all its values, Buy passes values[0], and Match treats a
            /// values[0] of 1 as true.
            /// </summary>
            public CommandType type;
            public int[] values;

            public CommandHistoryItem()
            {
                // The parameterless constructor leaves values empty, not null.
                values = new int[0];
            }

            public CommandHistoryItem(CommandType type, int[] values)
            {
                this.type = type;
                this.values = values;
            }
        }

        private readonly List<CommandHistoryItem> _history = new List<CommandHistoryItem>();

        public void MarkCommandHistory(CommandType type, params int[] values)
        {
            // The params array is stored as it was passed, not copied.
            _history.Add(new CommandHistoryItem(type, values));
        }

        public CommandHistoryItem[] PublishHistory()
        {
            // Returns a new array, so later marks do not change it; the items themselves are
            // shared.
            return _history.ToArray();
        }
    }
}

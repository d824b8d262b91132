/*
 * Rebuilds an interrupted card game by replaying recorded operations, in order, on the
 * SuccessCardManager singleton. It should run on a game that has only just started, so the replay
 * reaches the same position. Match operations may end a section, and the next non-Match operation
 * starts a new section first.
 */
using System.Linq;
using Minerel.Manager;

namespace Minerel.SuccessCardGame
{
    /// <summary>
    /// 操作履歴を開始直後のゲームに再生して、中断した局面に戻す
    /// </summary>
    public static class SuccessCardResumeAuthority
    {
        public static void HistoryReproduction(SuccessCardCommandHistory.CommandHistoryItem[] commandHistory)
        {
            // A null history is treated as nothing to replay.
            if (commandHistory == null)
            {
                return;
            }

            var manager = PersistentSingleton<SuccessCardManager>.I;
            foreach (var command in commandHistory)
            {
                // 区間の開始は履歴に残らないので、区間が終わった後の操作の前に進める
                if (command.type != SuccessCardCommandHistory.CommandType.Match && manager.IsSectionFinish)
                {
                    manager.StartSection();
                }

                switch (command.type)
                {
                    case SuccessCardCommandHistory.CommandType.UseHand:
                        // Every value is passed on as the list of hand positions for the
                        // operation.
                        manager.UseHand(command.values.ToList());
                        break;
                    case SuccessCardCommandHistory.CommandType.Buy:
                        // Only the first value is read, as the shop product index.
                        manager.Buy(command.values[0]);
                        break;
                    case SuccessCardCommandHistory.CommandType.Match:
                        // A value of 1 means true, and any other value means false.
                        manager.Match(command.values[0] == 1);
                        break;
                }
            }
        }
    }
}

/*
 * Carries the two histories needed to restore a card game: the recorded operations and the shuffle
 * steps.
 */
namespace Minerel.SuccessCardGame
{
    /// <summary>
    /// カードゲームの進行データ。初期データにこの履歴を再生すると同じ局面に戻る
    /// </summary>
    public class SuccessCardGameData
    {
        public SuccessCardCommandHistory.CommandHistoryItem[] CommandHistory { get; set; }

        public SuccessCardDealer.DealerHistoryItem[] DealerHistory { get; set; }
    }
}

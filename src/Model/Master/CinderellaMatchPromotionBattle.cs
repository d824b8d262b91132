/*
 * Master record of a promotion battle: the match and win condition ids, the required clear streak,
 * and the hint and message texts shown with it.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class CinderellaMatchPromotionBattle : IMasterRecordKey
    {
        public int id;
        public int matchId;
        public int matchWinConditionId;
        public int requireConditionClearStreak;
        public string winConditionHint;
        public string userHint;
        public string promotionBattleMessage;

        public int RecordKey => this.id;
    }
}

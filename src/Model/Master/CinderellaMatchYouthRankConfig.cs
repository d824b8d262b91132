/*
 * Master record of one youth rank's settings: required act, promotion battle id and required yell,
 * the grade evaluation group, the exp and club budget conversion rates, and the stadium id.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class CinderellaMatchYouthRankConfig : IMasterRecordKey
    {
        public int id;
        public int youthRank;
        public int requireAct;
        public int promotionBattleRequireTotalYell;
        public int promotionBattleId;
        public int matchGradeEvaluateGroupId;
        public int matchGradeExpConversionRate;
        public int matchGradeClubBudgetConversionRate;
        public int stadiumId;

        public int RecordKey => this.id;
    }
}

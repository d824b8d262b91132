/*
 * Describes a ranking board as a player model. It holds the player's own rank and score, plus two
 * arrays of entries: the top of the board and the ranks around the player, each with school,
 * captain, scores and members.
 */
using System.Collections.Generic;

namespace Minerel.Model
{
    /// <summary>
    /// ランキングボード: 上位と、プレイヤーの前後の順位
    /// </summary>
    public class RankingRecord : PlayerModel
    {
        public class UserInfo
        {
            public int ranked;
            public int rankingScore;
        }

        public class Ranking
        {
            public ulong userId;
            public int rankingScore;
            public int teamGradeScore;
            public string schoolName;
            public int schoolSuffix;
            public int captainMasterId;
            public List<EnemyCharacter> members;
        }

        public UserInfo userInfo;
        public Ranking[] topRanking;
        public Ranking[] userAroundRanking;
    }
}

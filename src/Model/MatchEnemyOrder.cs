/*
 * Turns an opponent's order into the opposing team of the match confirmation screen.
 * CreateOpponent always copies the school name, suffix and batting side. When an order is present,
 * it also copies the captain, the team grade score and every filled character slot.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Match;
using Minerel.Scene;

namespace Minerel.Model
{
    /// <summary>
    /// 対戦相手のオーダー
    /// </summary>
    public class MatchEnemyOrder
    {
        public EnemyOrder order;

        /// <summary>
        /// クライアント側で設定する試合種別
        /// </summary>
        public MatchCommon.MatchType MatchType;

        /// <summary>
        /// 対戦相手のオーダーから試合確認画面の相手チームを作る
        /// </summary>
        public static MatchConfirmationUser CreateOpponent(string schoolName, int schoolSuffix, bool batFirst, EnemyOrder order)
        {
            var opponent = new MatchConfirmationUser();
            opponent.SchoolName = schoolName;
            opponent.SchoolSuffix = schoolSuffix;
            opponent.batFirst = batFirst;
            // The list starts empty, so a missing order or character list still yields a team with
            // no members instead of a null list.
            opponent.characters = new List<MatchConfirmationUser.MatchTeamCharacter>();
            // Without an order, only the school fields and the batting side are set, and captainId
            // and teamGradeScore are left untouched.
            if (order == null)
            {
                return opponent;
            }

            opponent.captainId = order.captainId;
            opponent.teamGradeScore = order.teamGradeScore;
            if (order.characters != null)
            {
                // Slots whose id is 0 are dropped, so an order of nine entries, two of them with
                // id 0, gives seven characters.
                opponent.characters = order.characters
                    .Where(a => a.id != 0)
                    .Select(a => new MatchConfirmationUser.MatchTeamCharacter
                    {
                        id = a.id,
                        battingOrder = a.battingOrder,
                        position = a.position,
                        pitcherTurn = a.pitcherTurn,
                        characterId = a.characterId,
                        level = a.level,
                        condition = a.condition,
                        awakedCount = a.awakedCount,
                    })
                    .ToList();
            }
            return opponent;
        }
    }
}

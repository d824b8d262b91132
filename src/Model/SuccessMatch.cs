/*
 * Holds one match setup for a section: school details, batting side, stadium, weather and the team
 * order. It reads the SuccessMatch master by sectionId to decide forced game over and the bonus
 * group, and it builds a MatchConfirmationUser from its own fields.
 */
using System.Collections.Generic;

namespace Minerel.Model
{
    using Scene;
    using SuccessCardGame;
    using System.Linq;
    using Manager;

    public class SuccessMatch
    {
        public class SuccessTeamCharacter
        {
            public ulong id { get; set; }
            public int battingOrder { get; set; }
            public int position { get; set; }
            public int pitcherTurn { get; set; }
            public int characterId { get; set; }
            public int condition { get; set; }
        }

        public class SuccessTeam
        {
            public List<MatchConfirmationUser.MatchTeamCharacter> characters { get; set; }
            public ulong captainId { get; set; }
            public int teamGradeScore { get; set; }
        }

        public int sectionId;
        public int successMatchId;

        public string schoolName;
        public int schoolSuffix;
        public bool batFirst;
        public int stadiumId;
        public int weather;

        public SuccessTeam order { get; set; }

        public bool ForceGameOver
        {
            get
            {
                var master = Manager.Master.SuccessMatch.GetBySectionId(sectionId);
                // A section without a master row gives false rather than throwing.
                return master != null && master.forceGameorver;
            }
        }

        public MatchConfirmationUser GetConfirmationUser()
        {
            var entryUser = new MatchConfirmationUser();
            entryUser.SchoolName = schoolName;
            entryUser.SchoolSuffix = schoolSuffix;
            // batFirst is inverted when copied, so the confirmation user holds the opposite side.
            // order must be set, or the next lines throw.
            entryUser.batFirst = !batFirst;
            entryUser.captainId = order.captainId;
            entryUser.teamGradeScore = order.teamGradeScore;
            // The character list is shared by reference, not copied, so a change made through
            // either object shows in both.
            entryUser.characters = order.characters;

            return entryUser;
        }

        /// <summary>
        /// Returns five values, one per element 0 to 4 (the character master's): 1 plus the largest
        /// conditionBonus among bonuses whose evidence is met, or 1 when none apply. With bonuses 2 and 3 usable for
        /// element 0, its entry is 4. Throws if the section has no master row.
        /// </summary>
        public List<int> GetConditionWithBonus(SuccessBondsEvidence bondsEvidence)
        {
            int bonus_group = Manager.Master.SuccessMatch.GetBySectionId(this.sectionId).bonusGroup;
            var bonuses = Manager.Master.SuccessMatchBonus.GetByBonusGroup(bonus_group);

            var results = new List<int>();
            // Elements are fixed at 0 to 4, so a bonus with any other element is never counted.
            for (int elementid = 0; elementid <= 4; elementid++)
            {
                // Each result is added in element order, so results[e] belongs to element e.
                var usable = bonuses.Where(b => b.element == elementid && bondsEvidence.IsEnoughOf(b.GetRequireEvidence()))
                    .ToList();
                if (!usable.Any())
                {
                    results.Add(1);
                    continue;
                }
                results.Add(usable.Select(c => c.conditionBonus).Max() + 1);
            }
            return results;
        }
    }
}

/*
 * Fills one team panel on the match confirmation screen from a MatchConfirmationUser: the school
 * name gets its suffix appended, and each character is placed in a member slot by batting order.
 * team must be assigned before initMember is called.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Match;
using Minerel.Model;
using Minerel.Network;

namespace Minerel.Scene
{
    public class MatchConfirmationTeam : MonoBehaviour
    {
        /// <summary>
        /// スタメンの人数
        /// </summary>
        public const int StartingMemberCountMax = 9;

        /// <summary>
        /// チーム名
        /// </summary>
        [SerializeField]
        private Text schoolName;

        /// <summary>
        /// 出場メンバー
        /// </summary>
        [SerializeField]
        private MatchConfirmationMember[] memberObject;

        /// <summary>
        /// チーム情報
        /// </summary>
        public MatchConfirmationUser team;

        /// <summary>
        /// メンバーの設定.
        /// </summary>
        public void initMember()
        {
            this.schoolName.text = this.team.SchoolName + SharedConstants.I.schoolSuffixes[this.team.SchoolSuffix];
            foreach (var member in this.team.characters)
            {
                // battingOrder is 1-based, so order 1 maps to slot 0.
                int index = member.battingOrder - 1;
                // Characters with a batting order of 0 or less, or past the slot array or the nine
                // starters, are skipped; for example order 10 gives index 9 and is left out.
                if (index >= 0 && this.memberObject.Length > index && MatchConfirmationTeam.StartingMemberCountMax > index)
                {
                    this.memberObject[index].Init(member);
                }
            }
        }
    }
}

/*
 * Builds display entries for the current team's team skills. It goes from the player's team to an
 * order object, then to that order's list of skill ids, and looks up each id in master data. Each
 * entry copies the master title, plus the description with a localized regex pattern removed. If
 * any link in that chain is missing, the result is an empty list, never null.
 */
using System.Collections.Generic;
using MasterTeamSkill = Minerel.Model.Master.TeamSkill;
using Player = Minerel.Manager.Player;
using Data = Minerel.Model;
using Minerel.Model;
using System.Text.RegularExpressions;

namespace Minerel.Match.Data
{
    public class TeamSkill
    {
        public string skillName;
        public string skillEffect;
        
        public static List<TeamSkill> CreateSkillList()
        {
            var list = new List<TeamSkill>();

            if (Player.Team.Get == null)
            {
                return list;
            }

            MyOrder myOrder = Player.Team.Get.order.CreateMyOrder();
            if (myOrder == null)
            {
                return list;
            }

            List<int> skillIdList = myOrder.GetTeamSkillList();
            if (skillIdList == null)
            {
                return list;
            }

            foreach (int id in skillIdList)
            {
                // Ids with no master entry are skipped, so the result can be shorter than the id
                // list.
                MasterTeamSkill master = Manager.Master.TeamSkill.Get(id);
                if (master == null)
                {
                    continue;
                }

                var skill = new TeamSkill();
                skill.skillName = master.title;
                // The localized string is used as a regular expression pattern, and every match of
                // it in the description is deleted.
                skill.skillEffect = Regex.Replace(master.description, NonMonoSingleton<GUI.Localize>.I.Get("MatchAnimationTeamSkillEffect"), string.Empty);

                list.Add(skill);
            }
            return list;
        }
    }
}

/*
 * Decides which team skills from the master data are active for a lineup and records which
 * batting-order slots took part. GetAffectTeamSkillList stores the lineup in currentOrderList and
 * resets the participant list. Then, for each master TeamSkill, it either carries over the skill's
 * previous result (when its trigger is not being evaluated) or routes it by categoryType to one of
 * four checks: a run of consecutive qualifying starters, a count of qualifying members, a per-slot
 * order pattern, or a team-wide attribute total. Each check reads character values through
 * GetCharacterParamByAttributeType and, on success, merges the participating batting orders into
 * the sorted, duplicate-free HasTeamSkillBattingOrderList. Each call's result is kept in
 * occurTeamSkillList, so the outcome of one call depends on the call before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Minerel.Model
{
    public class TeamSkillCheck
    {
        /// <summary>
        /// Batting orders of members that satisfied at least one skill evaluated in the latest
        /// GetAffectTeamSkillList call. It is replaced with a new list at the start of each call.
        /// </summary>
        private List<int> hasTeamSkillBattingOrderList = new List<int>();
        /// <summary>
        /// Skill ids returned by the previous GetAffectTeamSkillList call; it starts empty. Skills
        /// whose trigger is not in the current trigger set are reported again only if they appear
        /// here.
        /// </summary>
        private List<int> occurTeamSkillList = new List<int>();
        /// <summary>
        /// Lineup being checked. GetAffectTeamSkillList assigns it before any Fill* method runs,
        /// and every Fill* method reads it.
        /// </summary>
        private List<TeamCharacter> currentOrderList;

        // 条件種別
        private const string attributeGteq = "AttributeGteq";
        /// <summary>
        /// conditionType values: AttributeGteq compares attributes with &gt;=, AttributeEq compares
        /// them with ==, and HasSkill treats conditionValue1 to conditionValue5 as skill tree ids.
        /// </summary>
        private const string attributeEq = "AttributeEq";
        private const string hasSkill = "HasSkill";

        // 連続条件
        private const string teamSkillStreakCondition = "TeamSkillStreakCondition";
        // 人数指定条件
        private const string teamSkillCountCondition = "TeamSkillCountCondition";
        // 順序指定条件
        private const string teamSkillOrderCondition = "TeamSkillOrderCondition";
        // チーム加算条件
        private const string teamSkillTotalCondition = "TeamSkillTotalCondition";
		// 常時発動
        private const int alwaysTrigger = 3;

        public TeamSkillCheck()
        {
            currentOrderList = new List<TeamCharacter>();
        }

        /// <summary>
        /// 重複しないSkillList格納
        /// </summary>
        private void SkillListAddRangeUnique(List<int> intList)
        {
            // Adds only ids not already present, then sorts ascending. For example, existing {1,4}
            // plus {4,2} gives {1,2,4}.
            foreach (int i in intList)
            {
                if (!hasTeamSkillBattingOrderList.Contains(i))
                    hasTeamSkillBattingOrderList.Add(i);
            }
            hasTeamSkillBattingOrderList.Sort();
        }

        /// <summary>
        /// Returns the live list. The next GetAffectTeamSkillList call replaces it with a new
        /// instance rather than clearing it.
        /// </summary>
        public List<int> HasTeamSkillBattingOrderList
        {
            get { return hasTeamSkillBattingOrderList; }
        }

        /// <summary>
        /// trigger lists the effectTrigger values being evaluated now. Skills with effectTrigger 3
        /// are evaluated on every call regardless of trigger.
        /// </summary>
        public List<int> GetAffectTeamSkillList(List<TeamCharacter> orderlist, int[] trigger)
        {
            currentOrderList = orderlist;
            List<int> rval = new List<int>();

            // A new list rather than Clear, so a list obtained earlier through
            // HasTeamSkillBattingOrderList still holds the previous result.
            hasTeamSkillBattingOrderList = new List<int>();

            List<Master.TeamSkill> teamSkillList = Manager.Master.TeamSkill.ObjectList;
            // With no master skill list, this returns an empty list and leaves occurTeamSkillList
            // as it was.
            if (teamSkillList == null)
                return rval;

            foreach (Master.TeamSkill ts in teamSkillList)
            {
				// Skills not due under this trigger are not re-evaluated and add no participants.
				// They stay in the result only if the previous call reported them. For example, a
				// skill with effectTrigger 1 that passed when trigger was {1} is still listed on
				// the next call with trigger {2}.
				if (ts.effectTrigger != alwaysTrigger
                    && !trigger.Contains(ts.effectTrigger))
				{
					if (occurTeamSkillList.Contains(ts.id))
					{
						rval.Add(ts.id);
					}
	                continue;
				}

                bool hasSkill = false;

                hasSkill = GetAffectTeamSkillByCondition(ts.categoryId, ts.categoryType);

                if (hasSkill)
                {
                    rval.Add(ts.id);
                }
            }

            // For Debug **********
            if (rval.Count > 0)
            {
                foreach (int skillId in rval)
                {
                    // The debug lookup assumes skill id N sits at index N-1 in the master list.
                    // The range check keeps it inside the list.
                    int managerIndex = skillId - 1;
                    if (managerIndex >= 0 && teamSkillList.Count > managerIndex)
                        Debug.Log("[For Debug]" + teamSkillList[managerIndex].title + "is occur!!");
                }
            }
            // ********************

            occurTeamSkillList = rval;
            return rval;
        }

        /// <summary>
        /// 発動チームスキルをconditionから取る
        /// </summary>
        private bool GetAffectTeamSkillByCondition(int categoryId, string categoryType)
        {
            // An unrecognised categoryType yields false, so the skill is treated as inactive.
            if (categoryType == teamSkillStreakCondition)
            {
                return FillStreakCondition(categoryId);
            }
            else if (categoryType == teamSkillCountCondition)
            {
                return FillCountCondition(categoryId);
            }
            else if (categoryType == teamSkillOrderCondition)
            {
                return FillOrderCondition(categoryId);
            }
            else if (categoryType == teamSkillTotalCondition)
            {
                return FillTotalCondition(categoryId);
            }

            return false;
        }

        /// <summary>
        /// 条件が連続していく
        /// </summary>
        private bool FillStreakCondition(int categoryId)
        {
            // A missing streak row or condition row makes the skill inactive.
            Master.TeamSkillStreakCondition condition = Manager.Master.TeamSkillStreakCondition.Get(categoryId);
            if (condition == null)
                return false;

            Master.TeamSkillCondition teamSkillCondition = Manager.Master.TeamSkillCondition.Get(condition.conditionId);
            if (teamSkillCondition == null)
                return false;

            int continuationCount = 0;
            List<int> skillList = new List<int>();
            List<int> currentAskList = new List<int>();
            // For HasSkill all five condition values are skill tree ids. For the attribute types
            // this list stays empty, so hasSkillCurrent is always false for them.
            if (teamSkillCondition.conditionType == hasSkill)
            {
                currentAskList.Add(teamSkillCondition.conditionValue1);
                currentAskList.Add(teamSkillCondition.conditionValue2);
                currentAskList.Add(teamSkillCondition.conditionValue3);
                currentAskList.Add(teamSkillCondition.conditionValue4);
                currentAskList.Add(teamSkillCondition.conditionValue5);
            }

            // Only non-bench members are walked, in currentOrderList order. The streak therefore
            // follows list order, not battingOrder values.
            foreach (var oneOrderMember in currentOrderList.Where(a => !a.IsBenchMember))
            {
                int param1 = GetCharacterParamByAttributeType((SkillAttributeTypeEnum)teamSkillCondition.conditionValue1,
                    oneOrderMember.Character);

                // A conditionValue4 of 0 disables the second attribute: param2 becomes 0, and
                // since 0 >= 0 and 0 == 0, that part always passes.
                int param2 = teamSkillCondition.conditionValue4 == 0
                    ? 0
                    : GetCharacterParamByAttributeType((SkillAttributeTypeEnum)teamSkillCondition.conditionValue3,
                        oneOrderMember.Character);

                var hasSkillCurrent = false;
                if (oneOrderMember.Character != null)
                {
                    // Worry skills (isWorry true) are ignored. The member qualifies if any
                    // remaining skill's tree id is in the ask list.
                    hasSkillCurrent = currentAskList
                                      .Any(skillTreeId => oneOrderMember.Character.Skills
                                          .Select(a => a.SkillMaster)
                                          .Where(a => a.isWorry == false)
                                          .Select(a => a.skillTreeId)
                                          .Contains(skillTreeId));
                }

                // An empty slot resets the streak and the collected batting orders, whatever the
                // attribute values computed above.
                if (oneOrderMember.id == 0)
                {
                    continuationCount = 0;
                    skillList.Clear();
                    continue;
                }

                // && binds tighter than ||, so this is three alternatives, each tied to its
                // conditionType. For example, AttributeGteq with conditionValue1 = Power,
                // conditionValue2 = 60 and conditionValue4 = 0 passes a member whose power is 60
                // or more.
                if (teamSkillCondition.conditionType == attributeGteq && param1 >= teamSkillCondition.conditionValue2 &&
                    param2 >= teamSkillCondition.conditionValue4 ||
                    teamSkillCondition.conditionType == attributeEq && param1 == teamSkillCondition.conditionValue2 &&
                    param2 == teamSkillCondition.conditionValue4 ||
                    teamSkillCondition.conditionType == hasSkill && hasSkillCurrent)
                {
                    // skillList is cleared when the streak resets, so only members of the
                    // current run are reported.
                    skillList.Add(oneOrderMember.battingOrder);
                    continuationCount++;
                }
                else
                {
                    // A failing member resets the run, so any later streak starts counting again
                    // from zero.
                    continuationCount = 0;
                    skillList.Clear();
                }

                // The check succeeds as soon as the run reaches inARow, and later members are not
                // examined. For example, with inARow 3, the sequence pass, pass, fail, pass, pass,
                // pass succeeds at the sixth member.
                if (continuationCount < condition.inARow)
                    continue;

                // Only this run's batting orders become participants of the skill.
                SkillListAddRangeUnique(skillList);

                // For Debug **********
                Debug.Log("[For Debug]Occur Skill ID : " + teamSkillCondition.id);
                Debug.Log("[For Debug]Occur Member Batting Order : " +
                          string.Join(" , ",
                              skillList
                                  .Select(a => a.ToString())
                                  .ToArray()
                          )
                );
                // ********************

                return true;
            }

            return false;
        }


        /// <summary>
        /// 指定数条件を満たしているか
        /// </summary>
        private bool FillCountCondition(int categoryId)
        {
            // A missing count row or condition row makes the skill inactive.
            Master.TeamSkillCountCondition condition = Manager.Master.TeamSkillCountCondition.Get(categoryId);
            if (condition == null)
                return false;

            Master.TeamSkillCondition teamSkillCondition = Manager.Master.TeamSkillCondition.Get(condition.conditionId);
            if (teamSkillCondition == null)
                return false;

            int satisfyCount = 0;
            List<int> skillList = new List<int>();
            List<int> currentAskList = new List<int>();
            if (teamSkillCondition.conditionType == hasSkill)
            {
                currentAskList.Add(teamSkillCondition.conditionValue1);
                currentAskList.Add(teamSkillCondition.conditionValue2);
                currentAskList.Add(teamSkillCondition.conditionValue3);
                currentAskList.Add(teamSkillCondition.conditionValue4);
                currentAskList.Add(teamSkillCondition.conditionValue5);
            }

            List<TeamCharacter> teamMembers = new List<TeamCharacter>();

            // countFor selects who is counted: 0 is non-bench members, 1 is members with
            // pitcherTurn above 0, 2 is bench members and 3 is everyone. Any other value leaves
            // the list empty, so the check then succeeds only when count is 0 or less.
            switch (condition.countFor)
            {
                case 0:
                    teamMembers = currentOrderList.Where(a => a.IsBenchMember == false).ToList();
                    break;
                case 1:
                    teamMembers = currentOrderList.Where(a => a.pitcherTurn > 0).ToList();
                    break;
                case 2:
                    teamMembers = currentOrderList.Where(a => a.IsBenchMember == true).ToList();
                    break;
                case 3:
                	teamMembers = currentOrderList;
                	break;
            }

            foreach (var oneOrderMember in teamMembers)
            {
                // Empty slots are skipped and neither add to nor reset the count.
                if (oneOrderMember.id == 0)
                    continue;

                int param1 = GetCharacterParamByAttributeType((SkillAttributeTypeEnum)teamSkillCondition.conditionValue1,
                    oneOrderMember.Character);
                int param2 = teamSkillCondition.conditionValue4 == 0
                    ? 0
                    : GetCharacterParamByAttributeType((SkillAttributeTypeEnum)teamSkillCondition.conditionValue3,
                        oneOrderMember.Character);

                bool hasSkillCurrent = false;
                if (oneOrderMember.Character != null)
                {
                    // A NullReferenceException while reading skills is logged, and the member is
                    // treated as lacking the skill.
                    try
                    {
                        hasSkillCurrent = currentAskList.Any(skillTreeId => oneOrderMember.Character.Skills
                            .Select(a => a.SkillMaster)
                            .Where(a => a.isWorry == false)
                            .Select(a => a.skillTreeId)
                            .Contains(skillTreeId));
                    }
                    catch (NullReferenceException ex)
                    {
                        Debug.LogError(ex.Message);
                    }
                }

                // The same three alternatives as in the streak check, evaluated per member.
                if (teamSkillCondition.conditionType == attributeGteq && param1 >= teamSkillCondition.conditionValue2 &&
                    param2 >= teamSkillCondition.conditionValue4 ||
                    teamSkillCondition.conditionType == attributeEq && param1 == teamSkillCondition.conditionValue2 &&
                    param2 == teamSkillCondition.conditionValue4 ||
                    teamSkillCondition.conditionType == hasSkill && hasSkillCurrent)
                {
                    skillList.Add(oneOrderMember.battingOrder);
                    satisfyCount++;
                }
            }

            // Qualifying members need not be adjacent. For example, count 2 with qualifying
            // batting orders 1 and 7 succeeds and records both.
            if (satisfyCount >= condition.count)
            {
                SkillListAddRangeUnique(skillList);

                // For Debug **********
                Debug.Log("[For Debug]Occur Skill ID : " + teamSkillCondition.id);
                Debug.Log("[For Debug]Occur Member Batting Order : " +
                          string.Join(" , ",
                              skillList
                                  .Select(a => a.ToString())
                                  .ToArray()
                          )
                );
                // ********************

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 順序指定条件を満たしているか
        /// </summary>
        private bool FillOrderCondition(int categoryId)
        {
            // A missing order row or condition row makes the skill inactive.
            Master.TeamSkillOrderCondition condition = Manager.Master.TeamSkillOrderCondition.Get(categoryId);
            if (condition == null)
                return false;

            Master.TeamSkillCondition teamSkillCondition = Manager.Master.TeamSkillCondition.Get(condition.conditionId);
            if (teamSkillCondition == null)
                return false;

            List<int> skillList = new List<int>();
            // orders[i] holds the rule for slot i: 0 means no rule, 1 rejects a member that misses
            // the condition and 2 rejects one that meets it, as tested below. For HasSkill, every
            // slot with a non-zero rule must have the skill, whether the rule is 1 or 2.
            List<int> orders = new List<int>();
            orders.Add(condition.order1);
            orders.Add(condition.order2);
            orders.Add(condition.order3);
            orders.Add(condition.order4);
            orders.Add(condition.order5);
            orders.Add(condition.order6);
            orders.Add(condition.order7);
            orders.Add(condition.order8);
            orders.Add(condition.order9);

            List<int> currentAskList = new List<int>();
            if (teamSkillCondition.conditionType == hasSkill)
            {
                currentAskList.Add(teamSkillCondition.conditionValue1);
                currentAskList.Add(teamSkillCondition.conditionValue2);
                currentAskList.Add(teamSkillCondition.conditionValue3);
                currentAskList.Add(teamSkillCondition.conditionValue4);
                currentAskList.Add(teamSkillCondition.conditionValue5);
            }

            int actAs = condition.actAs; //0:N番目  1:守備番号  2:投手ターン
            // The method fails on the first slot that breaks its rule and succeeds only when all
            // nine slots pass.
            for (int i = 0; i < orders.Count; i++)
            {
                if (orders[i] == 0)
                    continue;

                int param1 = 0;
                int param2 = 0;
                bool hasSkillCurrent = false;

                // hasSkillCurrent always comes from the i-th list entry, whatever actAs is.
                // currentOrderList therefore needs at least as many entries as the highest slot
                // with a non-zero rule.
                if (currentOrderList[i].Character != null)
                {
                    hasSkillCurrent = currentAskList
                        .Any(
                            skillTreeId =>
                                currentOrderList[i].Character.Skills
                                                   .Select(a => a.SkillMaster)
                                                   .Where(a => a.isWorry == false)
                                                   .Select(a => a.skillTreeId)
                                                   .Contains(skillTreeId)
                        );
                }


                // 条件を満たしているかの判定に必要な選手を取得
                var currentTeamChara = new TeamCharacter();
                // actAs 0: slot i is the i-th list entry, and an empty entry fails the whole
                // skill.
                if (actAs == 0)
                {
                    currentTeamChara = currentOrderList[i];

                    if (currentTeamChara.id == 0)
                        return false;

                    param1 = GetCharacterParamByAttributeType((SkillAttributeTypeEnum)teamSkillCondition.conditionValue1,
                        currentTeamChara.Character);
                    param2 = teamSkillCondition.conditionValue4 == 0
                        ? 0
                        : GetCharacterParamByAttributeType((SkillAttributeTypeEnum)teamSkillCondition.conditionValue3,
                            currentTeamChara.Character);
                }
                else if (actAs == 1)
                {
                    // actAs 1: slot i is the member whose Position cast to int equals i + 1, so
                    // slot 0 looks for position 1. If nobody holds that position, param1 and
                    // param2 stay 0 and the rules below judge those zeros.
                    currentTeamChara = currentOrderList.FirstOrDefault(a => (int)a.Position == i + 1);
                    if (currentTeamChara != null)
                    {
                        if (currentTeamChara.id == 0)
                            return false;

                        param1 = GetCharacterParamByAttributeType((SkillAttributeTypeEnum)teamSkillCondition.conditionValue1,
                            currentTeamChara.Character);
                        param2 = teamSkillCondition.conditionValue4 == 0
                            ? 0
                            : GetCharacterParamByAttributeType((SkillAttributeTypeEnum)teamSkillCondition.conditionValue3,
                                currentTeamChara.Character);
                    }
                }
                else if (actAs == 2)
                {
                    // actAs 2: slots 0, 1 and 2 map to the starter, relief and stopper pitchers. A
                    // missing pitcher for one of these fails the skill.
                    if (i == 0)
                    {
                        currentTeamChara =
                            currentOrderList.FirstOrDefault(
                                a => a.PitcherTurn == Position.PitcherTurn.Starter);
                    }
                    else if (i == 1)
                    {
                        currentTeamChara =
                            currentOrderList.FirstOrDefault(
                                a => a.PitcherTurn == Position.PitcherTurn.Relief);
                    }
                    else if (i == 2)
                    {
                        currentTeamChara =
                            currentOrderList.FirstOrDefault(
                                a => a.PitcherTurn == Position.PitcherTurn.Stopper);
                    }

                    if (currentTeamChara != null)
                    {
                        if (currentTeamChara.id == 0)
                            return false;

                        param1 = GetCharacterParamByAttributeType((SkillAttributeTypeEnum)teamSkillCondition.conditionValue1,
                            currentTeamChara.Character);
                        param2 = teamSkillCondition.conditionValue4 == 0
                            ? 0
                            : GetCharacterParamByAttributeType((SkillAttributeTypeEnum)teamSkillCondition.conditionValue3,
                                currentTeamChara.Character);
                    }
                    else
                        return false;
                }

                // AttributeGteq with rule 1 rejects the member only when param1 is below
                // conditionValue2 and param2 is 0 or below conditionValue4. For example, with
                // conditionValue2 50, conditionValue4 0 and param1 40, param2 is 0 and the skill
                // fails.
                if (teamSkillCondition.conditionType == attributeGteq && orders[i] == 1 && param1 < teamSkillCondition.conditionValue2)
                {
                    if (param2 == 0 || (param2 != 0 && param2 < teamSkillCondition.conditionValue4))
                    {
                        return false;
                    }
                }
                // Rule 2 is the mirror case: it rejects when param1 reaches conditionValue2 and
                // param2 is 0 or reaches conditionValue4.
                if (teamSkillCondition.conditionType == attributeGteq && orders[i] == 2 && param1 >= teamSkillCondition.conditionValue2)
                {
                    if (param2 == 0 || (param2 != 0 && param2 >= teamSkillCondition.conditionValue4))
                    {
                        return false;
                    }
                }
                // The AttributeEq rules follow the same pattern with == and != in place of >= and
                // <.
                if (teamSkillCondition.conditionType == attributeEq && orders[i] == 1 && param1 != teamSkillCondition.conditionValue2)
                {
                    if (param2 == 0 || (param2 != 0 && param2 != teamSkillCondition.conditionValue4))
                    {
                        return false;
                    }
                }
                if (teamSkillCondition.conditionType == attributeEq && orders[i] == 2 && param1 == teamSkillCondition.conditionValue2)
                {
                    if (param2 == 0 || (param2 != 0 && param2 == teamSkillCondition.conditionValue4))
                    {
                        return false;
                    }
                }
                if (teamSkillCondition.conditionType == hasSkill && !hasSkillCurrent)
                {
                    return false;
                }

                // With actAs 1 and no holder of the position, nothing is recorded for that slot,
                // though the check can still pass.
                if (currentTeamChara != null)
                    skillList.Add(currentTeamChara.battingOrder);
            }

            // Reaching this point means every slot passed its rule, so all recorded batting orders
            // are merged.
            SkillListAddRangeUnique(skillList);

            // For Debug **********
            Debug.Log("[For Debug]Occur Skill ID : " + teamSkillCondition.id);
            Debug.Log("[For Debug]Occur Member Batting Order : " +
                      string.Join(" , ",
                          skillList
                              .Select(a => a.ToString())
                              .ToArray()
                      )
            );
            // ********************

            return true;
        }

        /// <summary>
        /// チーム加算条件を満たしているか
        /// </summary>
        private bool FillTotalCondition(int categoryId)
        {
            // A missing total row or condition row makes the skill inactive.
            Master.TeamSkillTotalCondition condition = Manager.Master.TeamSkillTotalCondition.Get(categoryId);
            if (condition == null)
                return false;

            Master.TeamSkillCondition teamSkillCondition = Manager.Master.TeamSkillCondition.Get(condition.conditionId);
            if (teamSkillCondition == null)
                return false;

            // Sums the conditionValue1 attribute over every non-empty member, bench included. For
            // example, three members with power 50, 60 and 70 give 180, which passes AttributeGteq
            // with conditionValue2 = 150.
            int paramTotal = 0;

            foreach (var oneOrderMember in currentOrderList)
            {
                if (oneOrderMember.id == 0)
                    continue;

                int param = GetCharacterParamByAttributeType((SkillAttributeTypeEnum)teamSkillCondition.conditionValue1,
                    oneOrderMember.Character);
                paramTotal = paramTotal + param;
            }

            // HasSkill is never satisfied by a total condition, and AttributeEq needs the sum to
            // equal conditionValue2 exactly.
            if (teamSkillCondition.conditionType == attributeGteq && paramTotal < teamSkillCondition.conditionValue2 ||
                teamSkillCondition.conditionType == attributeEq && paramTotal != teamSkillCondition.conditionValue2 ||
                teamSkillCondition.conditionType == hasSkill)
            {
                return false;
            }

            // On success every non-empty member, bench included, is recorded as a participant.
            SkillListAddRangeUnique(
                currentOrderList.Where(a => a.id != 0)
                    .Select(a => a.battingOrder)
                    .ToList()
            );

            return true;
        }

        /// <summary>
        /// typeに対応するパラメータを返却する
        /// </summary>
        private int GetCharacterParamByAttributeType(SkillAttributeTypeEnum attributeType, Character chara)
        {
            // A null character yields 0 for every attribute type.
            int value = 0;
            if (chara == null)
                return value;

            // The else-if chain rebuilds at most one missing piece per call and logs the character
            // ids. The switch below then reads fielderStatus, pitcherStatus and potential
            // directly.
            if (chara.FielderStatus == null) {
                chara.fielderStatus = chara.GetTalentAppliedFielderStatus();
                Debug.LogError (" chara.fielderStatus is null!!! ");
                Debug.LogErrorFormat ("characterId: {0}", chara.characterId);
                Debug.LogErrorFormat ("id: {0}", chara.id);
            }
            else if (chara.IsPitcher () && chara.PitcherStatus == null) {
                chara.pitcherStatus = chara.GetTalentAppliedPitcherStatus();
                Debug.LogError (" chara.pitcherStatus is null!!! ");
                Debug.LogErrorFormat ("characterId: {0}", chara.characterId);
                Debug.LogErrorFormat ("id: {0}", chara.id);
            }
            else if (chara.Potential == null) {
                chara.potential = new Potential();
                Debug.LogError (" chara.potential is null!!! ");
                Debug.LogErrorFormat ("characterId: {0}", chara.characterId);
                Debug.LogErrorFormat ("id: {0}", chara.id);
            }

            // An attribute type with no case here returns 0.
            switch (attributeType)
            {
                case SkillAttributeTypeEnum.Meet:
                    value = chara.fielderStatus.meet;
                    break;
                case SkillAttributeTypeEnum.Power:
                    value = chara.fielderStatus.power;
                    break;
                case SkillAttributeTypeEnum.Running:
                    value = chara.fielderStatus.agility;
                    break;
                case SkillAttributeTypeEnum.Defence:
                    value = chara.fielderStatus.defence;
                    break;
                case SkillAttributeTypeEnum.Speed:
                    // The pitching attributes (speed, control, stamina) are 0 for non-pitchers. An
                    // AttributeGteq condition on them fails for fielders unless its threshold is 0
                    // or less.
                    if (!chara.IsPitcher())
                        value = 0;
                    else
                        value = chara.pitcherStatus.ballSpeed;
                    break;
                case SkillAttributeTypeEnum.Control:
                    if (!chara.IsPitcher())
                        value = 0;
                    else
                        value = chara.pitcherStatus.accuracy;
                    break;
                case SkillAttributeTypeEnum.Stamina:
                    if (!chara.IsPitcher())
                        value = 0;
                    else
                        value = chara.pitcherStatus.stamina;
                    break;
                case SkillAttributeTypeEnum.Throwing:
                    value = chara.potential.Throwing.Value;
                    break;
                case SkillAttributeTypeEnum.BaseStealing:
                    value = chara.potential.BaseStealing.Value;
                    break;
                case SkillAttributeTypeEnum.BaseRunning:
                    value = chara.potential.BaseRunning.Value;
                    break;
                case SkillAttributeTypeEnum.LeaderShip:
                    value = chara.potential.Leadership.Value;
                    break;
                case SkillAttributeTypeEnum.Resiliency:
                    value = chara.potential.Resiliency.Value;
                    break;
                case SkillAttributeTypeEnum.Stretch:
                    value = chara.potential.Stretch.Value;
                    break;
                case SkillAttributeTypeEnum.Sharpness:
                    value = chara.potential.Sharpness.Value;
                    break;
                case SkillAttributeTypeEnum.Quick:
                    value = chara.potential.Quick.Value;
                    break;
                case SkillAttributeTypeEnum.WillPower:
                    value = chara.potential.Willpower.Value;
                    break;
                case SkillAttributeTypeEnum.Durability:
                    value = chara.potential.Durability.Value;
                    break;
                case SkillAttributeTypeEnum.Lucky:
                    value = chara.potential.Lucky.Value;
                    break;
                case SkillAttributeTypeEnum.Intelligence:
                    value = chara.potential.Intelligence.Value;
                    break;
                case SkillAttributeTypeEnum.Rarity:
                    value = (int) chara.Rarity;
                    break;
                case SkillAttributeTypeEnum.DominantArmBatting:
                    value = chara.CharacterMaster.battingHand;
                    break;
                case SkillAttributeTypeEnum.DominantArmThrowing:
                    value = chara.CharacterMaster.throwingHand;
                    break;
                case SkillAttributeTypeEnum.RunningAndDefence:
                    // The combined types add two fielder stats. For example, agility 40 and
                    // defence 55 give 95.
                    value = chara.fielderStatus.agility + chara.fielderStatus.defence;
                    break;
                case SkillAttributeTypeEnum.RunningAndMeet:
                    value = chara.fielderStatus.agility + chara.fielderStatus.meet;
                    break;
                case SkillAttributeTypeEnum.SchoolYear:
                    value = chara.ProfileMaster.schoolGrade;
                    break;
                case SkillAttributeTypeEnum.SchoolYearAndClass:
                    // Grade and class are packed into one number: grade 2, class 3 gives 23.
                    value = chara.ProfileMaster.schoolGrade * 10 + chara.ProfileMaster.schoolClass;
                    break;
                case SkillAttributeTypeEnum.SkillGrade:
                    value = chara.GetSkillGrade();
                    break;
                case SkillAttributeTypeEnum.Element:
                    value = chara.CharacterMaster.element;
                    break;
            }

            return value;
        }
    }
}

/*
 * Array container type holding the TeamSkillStreakCondition master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class TeamSkillStreakConditionContainer : ArrayContainer<TeamSkillStreakCondition> { }
}

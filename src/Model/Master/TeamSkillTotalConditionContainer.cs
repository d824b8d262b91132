/*
 * Array container type holding the TeamSkillTotalCondition master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class TeamSkillTotalConditionContainer : ArrayContainer<TeamSkillTotalCondition> { }
}

/*
 * Array container type holding the TeamSkillOrderCondition master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class TeamSkillOrderConditionContainer : ArrayContainer<TeamSkillOrderCondition> { }
}

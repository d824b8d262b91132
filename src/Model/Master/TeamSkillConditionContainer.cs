/*
 * Array container type holding the TeamSkillCondition master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class TeamSkillConditionContainer : ArrayContainer<TeamSkillCondition> { }
}

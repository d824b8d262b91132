/*
 * Array container type holding the TeamSkillCountCondition master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class TeamSkillCountConditionContainer : ArrayContainer<TeamSkillCountCondition> { }
}

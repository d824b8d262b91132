/*
 * Array container type holding the TeamSkill master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class TeamSkillContainer : ArrayContainer<TeamSkill> { }
}

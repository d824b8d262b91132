/*
 * Array container type holding the TeamSkillEffect master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class TeamSkillEffectContainer : ArrayContainer<TeamSkillEffect> { }
}

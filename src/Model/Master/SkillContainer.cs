/*
 * Array container type holding the Skill master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class SkillContainer : ArrayContainer<Skill> { }
}

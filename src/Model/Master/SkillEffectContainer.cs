/*
 * Array container type holding the SkillEffect master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class SkillEffectContainer : ArrayContainer<SkillEffect> { }
}

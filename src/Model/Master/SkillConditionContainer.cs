/*
 * Array container type holding the SkillCondition master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class SkillConditionContainer : ArrayContainer<SkillCondition> { }
}

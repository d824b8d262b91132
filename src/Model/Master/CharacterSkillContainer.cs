/*
 * Array container type holding the CharacterSkill master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class CharacterSkillContainer : ArrayContainer<CharacterSkill> { }
}

/*
 * Array container for CharacterFielderSuitability rows, paired in
 * MasterCharacterFielderSuitabilityController.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class CharacterFielderSuitabilityContainer : ArrayContainer<CharacterFielderSuitability> { }
}

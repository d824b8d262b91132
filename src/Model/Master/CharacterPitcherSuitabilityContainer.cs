/*
 * Array container for CharacterPitcherSuitability rows, loaded by its master controller.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class CharacterPitcherSuitabilityContainer : ArrayContainer<CharacterPitcherSuitability> { }
}

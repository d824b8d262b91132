/*
 * Array container type for CharacterExcess rows, used by MasterCharacterExcessController.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class CharacterExcessContainer : ArrayContainer<CharacterExcess> { }
}

/*
 * Array container for CharacterPotential rows, loaded by MasterCharacterPotentialController.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class CharacterPotentialContainer : ArrayContainer<CharacterPotential> { }
}

/*
 * Array container for CharacterProfile rows, loaded by MasterCharacterProfileController.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class CharacterProfileContainer : ArrayContainer<CharacterProfile> { }
}

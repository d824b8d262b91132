/*
 * Array container for CharacterPitcherStatus rows, loaded by
 * MasterCharacterPitcherStatusController.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class CharacterPitcherStatusContainer : ArrayContainer<CharacterPitcherStatus> { }
}

/*
 * Array container for CharacterFielderStatus rows, paired in
 * MasterCharacterFielderStatusController.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class CharacterFielderStatusContainer : ArrayContainer<CharacterFielderStatus> { }
}

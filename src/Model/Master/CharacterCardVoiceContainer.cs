/*
 * Array container type for CharacterCardVoice rows, used by MasterCharacterCardVoiceController.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class CharacterCardVoiceContainer : ArrayContainer<CharacterCardVoice> { }
}

/*
 * Array container type holding the CharacterSerifInVoice master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class CharacterSerifInVoiceContainer : ArrayContainer<CharacterSerifInVoice> { }
}

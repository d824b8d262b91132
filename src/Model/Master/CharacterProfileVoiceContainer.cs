/*
 * Array container type holding the CharacterProfileVoice master rows as one class.
 */
namespace Minerel.Model.Master
{
    public class CharacterProfileVoiceContainer : ArrayContainer<CharacterProfileVoice> { }
}

/*
 * Array container type holding the CharacterVoiceCondition master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class CharacterVoiceConditionContainer : ArrayContainer<CharacterVoiceCondition> { }
}

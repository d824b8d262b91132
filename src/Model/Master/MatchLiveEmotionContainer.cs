/*
 * Array container type holding the MatchLiveEmotion master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class MatchLiveEmotionContainer : ArrayContainer<MatchLiveEmotion> { }
}

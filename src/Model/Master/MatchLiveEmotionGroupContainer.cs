/*
 * Array container type holding the MatchLiveEmotionGroup master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class MatchLiveEmotionGroupContainer : ArrayContainer<MatchLiveEmotionGroup> { }
}

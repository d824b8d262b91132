/*
 * Array container type holding the MatchLiveConditionStart master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class MatchLiveConditionStartContainer : ArrayContainer<MatchLiveConditionStart> { }
}

/*
 * Array container type holding the MatchLiveConditionEnd master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class MatchLiveConditionEndContainer : ArrayContainer<MatchLiveConditionEnd> { }
}

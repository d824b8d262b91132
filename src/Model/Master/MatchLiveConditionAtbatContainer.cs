/*
 * Array container type holding the MatchLiveConditionAtbat master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class MatchLiveConditionAtbatContainer : ArrayContainer<MatchLiveConditionAtbat> { }
}

/*
 * Array container type holding the MatchLiveConditionAtbatResult master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class MatchLiveConditionAtbatResultContainer : ArrayContainer<MatchLiveConditionAtbatResult> { }
}

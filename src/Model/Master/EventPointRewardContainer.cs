/*
 * Array container type holding the EventPointReward master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class EventPointRewardContainer : ArrayContainer<EventPointReward> { }
}

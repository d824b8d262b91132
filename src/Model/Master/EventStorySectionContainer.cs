/*
 * Array container type holding the EventStorySection master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class EventStorySectionContainer : ArrayContainer<EventStorySection> { }
}

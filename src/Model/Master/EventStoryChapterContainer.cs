/*
 * Array container type holding the EventStoryChapter master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class EventStoryChapterContainer : ArrayContainer<EventStoryChapter> { }
}

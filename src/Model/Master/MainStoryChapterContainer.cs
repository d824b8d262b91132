/*
 * Array container type holding the MainStoryChapter master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class MainStoryChapterContainer : ArrayContainer<MainStoryChapter> { }
}

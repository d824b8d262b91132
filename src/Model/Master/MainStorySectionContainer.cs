/*
 * Array container type holding the MainStorySection master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class MainStorySectionContainer : ArrayContainer<MainStorySection> { }
}

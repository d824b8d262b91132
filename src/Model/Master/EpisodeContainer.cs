/*
 * Array container type holding the Episode master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class EpisodeContainer : ArrayContainer<Episode> { }
}

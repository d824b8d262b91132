/*
 * Array container type holding the MatchLiveComment master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class MatchLiveCommentContainer : ArrayContainer<MatchLiveComment> { }
}

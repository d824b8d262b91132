/*
 * Array container type holding the EpisodeReward master rows as one class.
 */
namespace Minerel.Model.Master
{
    public class EpisodeRewardContainer : ArrayContainer<EpisodeReward> { }
}

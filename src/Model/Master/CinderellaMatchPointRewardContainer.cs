/*
 * Array container type holding the CinderellaMatchPointReward master rows as one class.
 */
namespace Minerel.Model.Master
{
    public class CinderellaMatchPointRewardContainer : ArrayContainer<CinderellaMatchPointReward> { }
}

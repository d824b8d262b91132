/*
 * Array container type holding the CinderellaMatchYouthRankConfig master rows as one class.
 */
namespace Minerel.Model.Master
{
    public class CinderellaMatchYouthRankConfigContainer : ArrayContainer<CinderellaMatchYouthRankConfig> { }
}

/*
 * Names a concrete ArrayContainer type for Ranking, adding no members of its own.
 */
namespace Minerel.Model.Master
{
    public class RankingContainer : ArrayContainer<Ranking>
    {
    }
}

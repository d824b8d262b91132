/*
 * Array container type holding the MatchWinCondition master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class MatchWinConditionContainer : ArrayContainer<MatchWinCondition> { }
}

/*
 * Array container type holding the MatchGradeEvaluate master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class MatchGradeEvaluateContainer : ArrayContainer<MatchGradeEvaluate> { }
}

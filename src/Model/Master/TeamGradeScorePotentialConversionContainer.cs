/*
 * Array container type holding the TeamGradeScorePotentialConversion master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class TeamGradeScorePotentialConversionContainer : ArrayContainer<TeamGradeScorePotentialConversion> { }
}

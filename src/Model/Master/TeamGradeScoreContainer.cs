/*
 * Array container type holding the TeamGradeScore master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class TeamGradeScoreContainer : ArrayContainer<TeamGradeScore> { }
}

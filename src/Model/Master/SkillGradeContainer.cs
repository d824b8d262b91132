/*
 * Array container type holding the SkillGrade master rows as one class.
 */
namespace Minerel.Model.Master
{
    public class SkillGradeContainer : ArrayContainer<SkillGrade> { }
}

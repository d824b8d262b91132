/*
 * Array container type holding the SuccessPointGrade master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class SuccessPointGradeContainer : ArrayContainer<SuccessPointGrade> { }
}

/*
 * Array container type holding the CommonEvaluationParameter master rows as one class.
 */
namespace Minerel.Model.Master
{
    public class CommonEvaluationParameterContainer : ArrayContainer<CommonEvaluationParameter> { }
}

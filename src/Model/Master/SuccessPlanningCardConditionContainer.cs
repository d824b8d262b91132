/*
 * Array container type holding the SuccessPlanningCardCondition master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class SuccessPlanningCardConditionContainer : ArrayContainer<SuccessPlanningCardCondition> { }
}

/*
 * Array container type holding the SuccessPlanningCard master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class SuccessPlanningCardContainer : ArrayContainer<SuccessPlanningCard> { }
}

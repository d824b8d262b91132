/*
 * Array container type holding the SuccessPlanningCardEffect master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class SuccessPlanningCardEffectContainer : ArrayContainer<SuccessPlanningCardEffect> { }
}

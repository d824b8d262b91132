/*
 * Array container type holding the SuccessMonth master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class SuccessMonthContainer : ArrayContainer<SuccessMonth> { }
}

/*
 * Array container type holding the SuccessSection master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class SuccessSectionContainer : ArrayContainer<SuccessSection> { }
}

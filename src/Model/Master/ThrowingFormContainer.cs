/*
 * Array container type holding the ThrowingForm master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class ThrowingFormContainer : ArrayContainer<ThrowingForm> { }
}

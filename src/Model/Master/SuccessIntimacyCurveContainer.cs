/*
 * Array container type holding the SuccessIntimacyCurve master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class SuccessIntimacyCurveContainer : ArrayContainer<SuccessIntimacyCurve> { }
}

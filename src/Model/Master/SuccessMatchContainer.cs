/*
 * Array container type holding the SuccessMatch master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class SuccessMatchContainer : ArrayContainer<SuccessMatch> { }
}

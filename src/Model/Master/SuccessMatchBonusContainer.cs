/*
 * Array container type holding the SuccessMatchBonus master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class SuccessMatchBonusContainer : ArrayContainer<SuccessMatchBonus> { }
}

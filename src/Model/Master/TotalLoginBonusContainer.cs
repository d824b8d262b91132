/*
 * Array container type holding the TotalLoginBonus master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class TotalLoginBonusContainer : ArrayContainer<TotalLoginBonus> { }
}

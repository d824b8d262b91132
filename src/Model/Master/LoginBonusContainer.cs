/*
 * Array container type holding the LoginBonus master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class LoginBonusContainer : ArrayContainer<LoginBonus> { }
}

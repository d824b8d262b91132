/*
 * Array container type holding the LoginBonusContent master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class LoginBonusContentContainer : ArrayContainer<LoginBonusContent> { }
}

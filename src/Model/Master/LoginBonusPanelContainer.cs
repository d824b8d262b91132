/*
 * Array container type holding the LoginBonusPanel master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class LoginBonusPanelContainer : ArrayContainer<LoginBonusPanel> { }
}

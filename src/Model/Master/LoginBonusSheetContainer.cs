/*
 * Array container type holding the LoginBonusSheet master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class LoginBonusSheetContainer : ArrayContainer<LoginBonusSheet> { }
}

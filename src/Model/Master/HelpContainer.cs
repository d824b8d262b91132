/*
 * Array container type holding the Help master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class HelpContainer : ArrayContainer<Help> { }
}

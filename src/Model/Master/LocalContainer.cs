/*
 * Array container type holding the Local master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class LocalContainer : ArrayContainer<Local> { }
}

/*
 * Array container type holding the HelpCategory master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class HelpCategoryContainer : ArrayContainer<HelpCategory> { }
}

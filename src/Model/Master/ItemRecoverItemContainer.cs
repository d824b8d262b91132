/*
 * Array container type holding the ItemRecoverItem master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class ItemRecoverItemContainer : ArrayContainer<ItemRecoverItem> { }
}

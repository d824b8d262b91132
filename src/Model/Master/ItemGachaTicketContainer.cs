/*
 * Array container type holding the ItemGachaTicket master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class ItemGachaTicketContainer : ArrayContainer<ItemGachaTicket> { }
}

/*
 * Names a concrete ArrayContainer type for ItemRankingTicket, adding no members of its own.
 */
namespace Minerel.Model.Master
{
    public class ItemRankingTicketContainer : ArrayContainer<ItemRankingTicket>
    {
    }
}

/*
 * Array container type holding the TotalLoginBonusContent master rows as one class.
 */
namespace Minerel.Model.Master
{
    public class TotalLoginBonusContentContainer : ArrayContainer<TotalLoginBonusContent> { }
}

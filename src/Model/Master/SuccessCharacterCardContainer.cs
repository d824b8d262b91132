/*
 * Array container type holding the SuccessCharacterCard master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class SuccessCharacterCardContainer : ArrayContainer<SuccessCharacterCard> { }
}

/*
 * Array container type holding the GrowthType master rows as one class.
 */
namespace Minerel.Model.Master
{
    public class GrowthTypeContainer : ArrayContainer<GrowthType> { }
}

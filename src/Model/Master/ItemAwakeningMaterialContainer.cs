/*
 * Array container type holding the ItemAwakeningMaterial master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class ItemAwakeningMaterialContainer : ArrayContainer<ItemAwakeningMaterial> { }
}

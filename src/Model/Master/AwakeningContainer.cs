/*
 * Names the array container of Awakening records that MasterAwakeningController loads.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class AwakeningContainer : ArrayContainer<Awakening> { }
}

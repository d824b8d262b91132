/*
 * Names the array container of AwakeningMaterialRequirement records read by
 * MasterAwakeningMaterialRequirementController.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class AwakeningMaterialRequirementContainer : ArrayContainer<AwakeningMaterialRequirement> { }
}

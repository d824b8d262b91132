/*
 * Names the array container of AwakeningCharacterRequirement records that
 * MasterAwakeningCharacterRequirementController loads.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class AwakeningCharacterRequirementContainer : ArrayContainer<AwakeningCharacterRequirement> { }
}

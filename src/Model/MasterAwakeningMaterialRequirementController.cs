/*
 * Singleton table controller for AwakeningMaterialRequirement rows, reading the
 * Master/AwakeningMaterialRequirement path and adding a lookup of every material row that belongs
 * to one awakening.
 */
using System.Collections.Generic;
using Minerel.Model.Master;

namespace Minerel.Model
{
    public class MasterAwakeningMaterialRequirementController : SOTableController<AwakeningMaterialRequirement, AwakeningMaterialRequirementContainer>
    {
        private MasterAwakeningMaterialRequirementController() { }

        /// <summary>
        /// Built once by the static initializer; the private constructor leaves GetInstance as the
        /// only entry point.
        /// </summary>
        private static MasterAwakeningMaterialRequirementController instance = new MasterAwakeningMaterialRequirementController();
        protected override string ResourcePath => "Master/AwakeningMaterialRequirement";

        public static MasterAwakeningMaterialRequirementController GetInstance()
        {
            return instance;
        }

        public List<AwakeningMaterialRequirement> GetByAwakeningId(int awakeningId)
        {
            // Returns all matching rows in table order, and an empty list rather than null when
            // none have this awakeningId.
            return ObjectList.FindAll(a => a.awakeningId == awakeningId);
}
}
}

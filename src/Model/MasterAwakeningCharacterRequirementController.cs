/*
 * Singleton table controller for AwakeningCharacterRequirement rows, reading the
 * Master/AwakeningCharacterRequirement path and adding a lookup of every requirement row that
 * belongs to one awakening.
 */
using System.Collections.Generic;
using Minerel.Model.Master;

namespace Minerel.Model
{
    public class MasterAwakeningCharacterRequirementController : SOTableController<AwakeningCharacterRequirement, AwakeningCharacterRequirementContainer>
    {
        private MasterAwakeningCharacterRequirementController() { }

        /// <summary>
        /// Built once by the static initializer; with the constructor private, GetInstance is the
        /// only way to reach the table.
        /// </summary>
        private static MasterAwakeningCharacterRequirementController instance = new MasterAwakeningCharacterRequirementController();
        protected override string ResourcePath => "Master/AwakeningCharacterRequirement";

        public static MasterAwakeningCharacterRequirementController GetInstance()
        {
            return instance;
        }

        public List<AwakeningCharacterRequirement> GetByAwakeningId(int awakeningId)
        {
            // Returns every matching row in table order, and an empty list rather than null when
            // no row has this awakeningId.
            return ObjectList.FindAll(a => a.awakeningId == awakeningId);
}
}
}

/*
 * Singleton table controller pairing CharacterFielderSuitability rows with
 * CharacterFielderSuitabilityContainer, read from the Master/CharacterFielderSuitability path; it
 * adds no lookups beyond its base.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
    public class MasterCharacterFielderSuitabilityController : SOTableController<CharacterFielderSuitability, CharacterFielderSuitabilityContainer>
    {
        private MasterCharacterFielderSuitabilityController() { }

        private static MasterCharacterFielderSuitabilityController instance = new MasterCharacterFielderSuitabilityController();
        protected override string ResourcePath => "Master/CharacterFielderSuitability";

        public static MasterCharacterFielderSuitabilityController GetInstance()
        {
            return instance;
        }
    }
}

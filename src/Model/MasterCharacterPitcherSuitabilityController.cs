/*
 * Singleton table controller pairing CharacterPitcherSuitability rows with
 * CharacterPitcherSuitabilityContainer, read from the Master/CharacterPitcherSuitability path; it
 * adds no lookups beyond its base.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
    public class MasterCharacterPitcherSuitabilityController : SOTableController<CharacterPitcherSuitability, CharacterPitcherSuitabilityContainer>
    {
        private MasterCharacterPitcherSuitabilityController() { }

        private static MasterCharacterPitcherSuitabilityController instance = new MasterCharacterPitcherSuitabilityController();
        protected override string ResourcePath => "Master/CharacterPitcherSuitability";

        public static MasterCharacterPitcherSuitabilityController GetInstance()
        {
            return instance;
        }
    }
}

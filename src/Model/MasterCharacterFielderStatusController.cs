/*
 * Singleton table controller pairing CharacterFielderStatus rows with
 * CharacterFielderStatusContainer, read from the Master/CharacterFielderStatus path; it adds no
 * lookups beyond its base.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
    public class MasterCharacterFielderStatusController : SOTableController<CharacterFielderStatus, CharacterFielderStatusContainer>
    {
        private MasterCharacterFielderStatusController() { }

        private static MasterCharacterFielderStatusController instance = new MasterCharacterFielderStatusController();
        protected override string ResourcePath => "Master/CharacterFielderStatus";

        public static MasterCharacterFielderStatusController GetInstance()
        {
            return instance;
        }
    }
}

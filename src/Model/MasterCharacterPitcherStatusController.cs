/*
 * Singleton table controller pairing CharacterPitcherStatus rows with
 * CharacterPitcherStatusContainer, read from the Master/CharacterPitcherStatus path; it adds no
 * lookups beyond its base.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
    public class MasterCharacterPitcherStatusController : SOTableController<CharacterPitcherStatus, CharacterPitcherStatusContainer>
    {
        private MasterCharacterPitcherStatusController() { }

        private static MasterCharacterPitcherStatusController instance = new MasterCharacterPitcherStatusController();
        protected override string ResourcePath => "Master/CharacterPitcherStatus";

        public static MasterCharacterPitcherStatusController GetInstance()
        {
            return instance;
        }
    }
}

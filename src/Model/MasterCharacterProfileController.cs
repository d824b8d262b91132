/*
 * Singleton table controller pairing CharacterProfile rows with CharacterProfileContainer, read
 * from the Master/CharacterProfile path, with no lookups beyond its base.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
    public class MasterCharacterProfileController : SOTableController<CharacterProfile, CharacterProfileContainer>
    {
        private MasterCharacterProfileController() { }

        private static MasterCharacterProfileController instance = new MasterCharacterProfileController();
        protected override string ResourcePath => "Master/CharacterProfile";

        public static MasterCharacterProfileController GetInstance()
        {
            return instance;
        }
    }
}

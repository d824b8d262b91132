/*
 * Singleton table controller pairing CharacterCardVoice rows with CharacterCardVoiceContainer,
 * read from the Master/CharacterCardVoice path, with no lookups beyond its base.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
    public class MasterCharacterCardVoiceController : SOTableController<CharacterCardVoice, CharacterCardVoiceContainer>
    {
        private MasterCharacterCardVoiceController() { }

        private static MasterCharacterCardVoiceController instance = new MasterCharacterCardVoiceController();
        protected override string ResourcePath => "Master/CharacterCardVoice";

        public static MasterCharacterCardVoiceController GetInstance()
        {
            return instance;
        }
    }
}

/*
 * Singleton table controller pairing CharacterExcess rows with CharacterExcessContainer, read from
 * the Master/CharacterExcess path, with no lookups beyond its base.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
    public class MasterCharacterExcessController : SOTableController<CharacterExcess, CharacterExcessContainer>
    {
        private MasterCharacterExcessController() { }

        private static MasterCharacterExcessController instance = new MasterCharacterExcessController();
        protected override string ResourcePath => "Master/CharacterExcess";

        public static MasterCharacterExcessController GetInstance()
        {
            return instance;
        }
    }
}

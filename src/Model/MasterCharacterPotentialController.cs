/*
 * Singleton table controller pairing CharacterPotential rows with CharacterPotentialContainer,
 * read from the Master/CharacterPotential path, with no lookups beyond its base.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{

    public class MasterCharacterPotentialController : SOTableController<CharacterPotential, CharacterPotentialContainer>
    {
        private MasterCharacterPotentialController() { }

        private static MasterCharacterPotentialController instance = new MasterCharacterPotentialController();
        protected override string ResourcePath => "Master/CharacterPotential";

        public static MasterCharacterPotentialController GetInstance()
        {
            return instance;
        }
    }
}

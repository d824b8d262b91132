/*
 * Singleton table controller pairing CharacterImagePositionCorrectionValue rows with their
 * container, read from the Master/CharacterImagePositionCorrectionValue path; the instance is
 * built once by the static initializer and reached only through GetInstance.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
    public class MasterCharacterImagePositionCorrectionValueController : SOTableController<CharacterImagePositionCorrectionValue, CharacterImagePositionCorrectionValueContainer>
    {
        private MasterCharacterImagePositionCorrectionValueController() { }

        private static MasterCharacterImagePositionCorrectionValueController instance = new MasterCharacterImagePositionCorrectionValueController();
        protected override string ResourcePath => "Master/CharacterImagePositionCorrectionValue";

        public static MasterCharacterImagePositionCorrectionValueController GetInstance()
        {
            return instance;
        }
    }
}

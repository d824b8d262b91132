/*
 * Singleton table controller pairing BattingForm rows with BattingFormContainer, read from the
 * Master/BattingForm path, adding no lookups beyond its base.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
    public class MasterBattingFormController : SOTableController<BattingForm, BattingFormContainer>
    {
        private MasterBattingFormController() { }

        private static MasterBattingFormController instance = new MasterBattingFormController();
        protected override string ResourcePath => "Master/BattingForm";

        public static MasterBattingFormController GetInstance()
        {
            return instance;
        }
    }
}

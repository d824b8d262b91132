/*
 * Singleton holder for the training finish result.
 */
using Minerel.Model;

namespace Minerel.Model
{
    public class PlayerTrainingFinishController : PlayerModelController<PlayerTrainingFinish>
    {
        PlayerTrainingFinishController() {}

        private static PlayerTrainingFinishController _instance = new PlayerTrainingFinishController();

        public static PlayerTrainingFinishController GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// Unlike the other controllers here, only a missing PlayerTrainingFinish counts as no
        /// data; a model whose training is null is still reported as present.
        /// </summary>
        public override bool IsNull()
        {
            PlayerTrainingFinish pTraining = this.Get;
            if (pTraining == null)
                return true;
            return false;
        }
    }
}

/*
 * Singleton holder for the training start data.
 */
using Minerel.Model;

namespace Minerel.Model
{
    public class PlayerTrainingStartController : PlayerModelController<PlayerTrainingStart>
    {
        PlayerTrainingStartController() {}

        private static PlayerTrainingStartController _instance = new PlayerTrainingStartController();

        public static PlayerTrainingStartController GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// Reports no data both when nothing is stored and when the stored model has no training,
        /// so a false result means training can be read directly.
        /// </summary>
        public override bool IsNull()
        {
            PlayerTrainingStart pTraining = this.Get;
            if (pTraining == null)
                return true;
            return pTraining.training == null;
        }
    }
}

/*
 * Keeps a single shared controller for PlayerSuccessProgress data, and the private constructor
 * means callers can reach it only through GetInstance.
 */
namespace Minerel.Model
{
    using Manager;

    public class PlayerSuccessProgressController : PlayerModelController<PlayerSuccessProgress>
    {
        private PlayerSuccessProgressController()
        { }

        private static PlayerSuccessProgressController _instance = new PlayerSuccessProgressController();

        public static PlayerSuccessProgressController GetInstance()
        {
            return _instance;
        }
    }
}

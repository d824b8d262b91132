/*
 * Singleton table controller pairing BreakingBall rows with BreakingBallContainer, read from the
 * Master/BreakingBall path, adding no lookups beyond its base.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{

    public class MasterBreakingBallController : SOTableController<Master.BreakingBall, BreakingBallContainer>
    {
        private MasterBreakingBallController() { }

        private static MasterBreakingBallController instance = new MasterBreakingBallController();
        protected override string ResourcePath => "Master/BreakingBall";

        public static MasterBreakingBallController GetInstance()
        {
            return instance;
        }
    }
}

/*
 * Singleton holder for the player's team. Its IsNull also reports no data while the stored
 * PlayerTeam has no order, so callers that see false can read order directly.
 */
using Minerel.Model;

namespace Minerel.Model
{
    public class PlayerTeamController : PlayerModelController<PlayerTeam>
    {
        PlayerTeamController() {}

        private static PlayerTeamController _instance = new PlayerTeamController();

        public static PlayerTeamController GetInstance()
        {
            return _instance;
        }

        public override bool IsNull()
        {
            PlayerTeam pTeam = this.Get;
            if (pTeam == null)
                return true;
            return pTeam.order == null;
        }
    }
}

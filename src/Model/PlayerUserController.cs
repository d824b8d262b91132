/*
 * Singleton holder for the player's user record. IsNull reports no data both when nothing is
 * stored and when the stored PlayerUser has no user inside it.
 */
using Minerel.Model;
using Pathfinding.Serialization.JsonFx;

namespace Minerel.Model
{
    public class PlayerUserController : PlayerModelController<PlayerUser>
    {
        PlayerUserController() { }

        private static PlayerUserController _instance = new PlayerUserController();

        public static PlayerUserController GetInstance()
        {
            return _instance;
        }

        public override bool IsNull()
        {
            PlayerUser pUser = this.Get;
            if (pUser == null)
                return true;
            return pUser.user == null;
        }
    }
}

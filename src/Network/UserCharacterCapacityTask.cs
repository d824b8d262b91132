/*
 * Sends a PUT to /user/character_capacity and replaces Player.User with the returned PlayerUser,
 * so the capacity and every other user field follow the server's reply.
 */
using Minerel.Model;
using Minerel.Manager;

namespace Minerel.Network
{
    public class UserCharacterCapacityTask : ApiTask
    {
        public UserCharacterCapacityTask() : base()
        {
        }

        public override string Path
        {
            get { return "/user/character_capacity"; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Put; }
        }

        public override bool Parse()
        {
            return Parse<PlayerUser>();
        }

        public override void UpdateModel()
        {
            Player.User.Set(GetDeserialized<PlayerUser>());
        }
    }
}

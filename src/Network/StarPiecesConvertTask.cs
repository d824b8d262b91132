/*
 * Sends a PUT to /user/star_piece and replaces Player.User with the returned PlayerUser, so the
 * shared user model takes on the server's result of the conversion.
 */
using Minerel.Model;
using Minerel.Manager;

namespace Minerel.Network
{
    public class StarPiecesConvertTask : ApiTask
    {
        public StarPiecesConvertTask()
            : base()
        {
        }

        public override string Path
        {
            get { return "/user/star_piece"; }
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

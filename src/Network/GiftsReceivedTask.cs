/*
 * Fetches received gifts only, via the only=received query in the path, and stores them as the
 * player's received gift list. GiftsTask fills the unreceived list from the same PlayerGift type.
 */
using Minerel.Network;

namespace Minerel.Network
{
    public class GiftsReceivedTask : ApiTask
    {
        public GiftsReceivedTask() : base() { }
        public override string Path { get { return "/gifts?only=received"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        public override bool Parse()
        {
            return Parse<Model.PlayerGift>();
        }

        public override void UpdateModel()
        {
            Manager.Player.GiftReceived.Set(GetDeserialized<Model.PlayerGift>());
        }
    }
}

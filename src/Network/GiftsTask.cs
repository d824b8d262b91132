/*
 * Fetches gifts with GET /gifts, with no filter query, and stores them as the player's unreceived
 * gifts. This is separate from the list that GiftsReceivedTask fills.
 */
using Minerel.Network;

namespace Minerel.Network
{
    public class GiftsTask : ApiTask
    {
        public GiftsTask() : base() { }
        public override string Path { get { return "/gifts"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        public override bool Parse()
        {
            return Parse<Model.PlayerGift>();
        }

        public override void UpdateModel()
        {
            Manager.Player.GiftUnReceived.Set(GetDeserialized<Model.PlayerGift>());
        }
    }
}

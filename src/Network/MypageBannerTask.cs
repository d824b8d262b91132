/*
 * Fetches my-page banners via GET /mypage_banners and replaces the player's stored banner model
 * with the parsed PlayerMypageBanner.
 */
namespace Minerel.Network
{
    public class MypageBannerTask : ApiTask
    {
        public MypageBannerTask() : base() { }
        public override string Path { get { return "/mypage_banners"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        public override bool Parse()
        {
            return Parse<Model.PlayerMypageBanner>();
        }

        public override void UpdateModel()
        {
            Manager.Player.MypageBanner.Set(GetDeserialized<Model.PlayerMypageBanner>());
        }
    }
}

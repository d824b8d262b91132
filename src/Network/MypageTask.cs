/*
 * Loads my-page data with GET /mypage, cached by default, and stores the parsed PlayerMypage in
 * the player manager. MypageUpdateTask writes to the same path using PUT.
 */
namespace Minerel.Network
{
    public class MypageTask : ApiTask
    {
        public MypageTask() : base() { }
        public override string Path { get { return "/mypage"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }
        protected override bool CacheEnabledDefault { get { return true; } }

        public override bool Parse()
        {
            return Parse<Model.PlayerMypage>();
        }

        public override void UpdateModel()
        {
            Manager.Player.Mypage.Set(GetDeserialized<Model.PlayerMypage>());
        }
    }
}

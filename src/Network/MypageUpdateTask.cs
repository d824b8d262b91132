/*
 * Sets the my-page character by sending Param under the key mypage with PUT /mypage. There is no
 * Parse override and UpdateModel is empty, so stored my-page data stays as it was until fetched
 * again.
 */
namespace Minerel.Network
{
    public class MypageUpdateTask : ApiTask
    {
        public class RequestParameter
        {
            public ulong playerMypageCharacterId;
        }

        public RequestParameter Param { get; private set; }

        public MypageUpdateTask() : base()
        {
            Param = new RequestParameter();
        }

        public override string Path { get { return "/mypage"; } }
        public override RequestMethod Method { get { return RequestMethod.Put; } }

        protected override void PrepareRequest()
        {
            AddRequestBody("mypage", Param);
        }

        public override void UpdateModel()
        {
        }
    }
}

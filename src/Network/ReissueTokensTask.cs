/*
 * POSTs a user id and email to request a token reissue without authentication. No response model
 * is read.
 */
using Minerel.Model.Auth;
using Minerel.Network;

namespace Minerel.Network
{
	public class ReissueTokensTask : ApiTask
	{
		public ReissueTokensTask():base()
		{
			Param = new ReissueTokensRequest ();
		}

		public ReissueTokensRequest	Param
		{
			private set;
			get;
		}

		public override string Path
		{
			get
			{
				return "/auth/reissue_tokens";
			}
		}

		public override RequestMethod Method
		{
			get
			{
				return RequestMethod.Post;
			}
		}
		protected override bool RequireAuthDefault
		{
			get
			{
				return false;
			}
		}

		protected override void PrepareRequest()
		{
			// Param is read when StartTask runs PrepareRequest, so its fields must be set
			// beforehand.
			AddRequestBody("user_id", Param.user_id);
			AddRequestBody("email", Param.email);
		}

	}

}

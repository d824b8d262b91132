/*
 * POSTs a reissue token with a new password and its confirmation, without authentication. The
 * response is not parsed, so only Success and Error report the outcome.
 */
using Minerel.Model.Auth;
using Minerel.Network;
using Minerel.Model;

namespace Minerel.Network
{
	public class ReissueTokensReissueTask : ApiTask
	{
		public ReissueTokensReissueTask():base()
		{
			Param = new ReissueTokensReissueRequest ();
		}

		public ReissueTokensReissueRequest	Param
		{
			private set;
			get;
		}

		public override string Path
		{
			get
			{
				return "/auth/reissue_tokens/reissue";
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
			// All three Param fields are read here, so they must be set before StartTask.
			AddRequestBody ("token", Param.token);
			AddRequestBody ("password", Param.password);
			AddRequestBody ("password_confirmation", Param.password_confirmation);
		}

	}

}

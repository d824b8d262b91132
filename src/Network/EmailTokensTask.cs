/*
 * POSTs an email address, a password and its confirmation with the authenticated user's headers.
 * The response body is not read, so the outcome is only Success and Error.
 */
using Minerel.Model.Auth;
using Minerel.Network;

namespace Minerel.Network
{
	public class EmailTokensTask : ApiTask
	{
		public EmailTokensTask():base()
		{
			Param = new EmailTokensRequest ();
		}

		public EmailTokensRequest	Param
		{
			private set;
			get;
		}

		public override string Path
		{
			get
			{
				return "/auth/email_tokens";
			}
		}

		public override RequestMethod Method
		{
			get
			{
				return RequestMethod.Post;
			}
		}

		protected override void PrepareRequest()
		{
			AddRequestBody ("email", Param.email);
			AddRequestBody ("password", Param.password);
			AddRequestBody ("password_confirmation", Param.password_confirmation);
		}

	}

}

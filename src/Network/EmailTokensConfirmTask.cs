/*
 * POSTs an email confirmation token with authentication. No response model is read, so callers
 * rely on Success and Error.
 */
using Minerel.Model.Auth;
using Minerel.Network;
using Minerel.Model;

namespace Minerel.Network
{
	public class EmailTokensConfirmTask : ApiTask
	{
		public EmailTokensConfirmTask():base()
		{
			Param = new EmailTokensConfirmRequest ();
		}

		public EmailTokensConfirmRequest	Param
		{
			private set;
			get;
		}

		public override string Path
		{
			get
			{
				return "/auth/email_tokens/confirm";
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
			// Param.token is read only here, so it must be set before StartTask.
			AddRequestBody ("token", Param.token);
		}

	}

}

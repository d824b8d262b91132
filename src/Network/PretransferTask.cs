/*
 * POSTs an email and password to the pretransfer validate endpoint without authentication. The
 * deserialized PretransferResponse is exposed through Model.
 */
using Minerel.Manager;
using Minerel.Model.Auth;
using UnityNativeDeviceInfo;

namespace Minerel.Network
{
	public class PretransferTask : ApiTask
	{
		public PretransferTask():base()
		{
			Param = new PretransferRequest ();
		}

		public PretransferRequest Param
		{
			private set;
			get;
		}

		/// <summary>
		/// Publicly settable, and assigned here only by UpdateModel. It stays null until a reply
		/// has been parsed successfully.
		/// </summary>
		public PretransferResponse Model
		{
			set;
			get;
		}

		public override string Path
		{
			get
			{
				return "/user/pretransfer/validate";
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
			AddRequestBody("email", Param.email);
			AddRequestBody("password", Param.password);
		}

		public override bool Parse()
		{
			return Parse<PretransferResponse> ();
		}
		public override void UpdateModel()
		{
			Model = GetDeserialized <PretransferResponse> ();
		}

	}

}

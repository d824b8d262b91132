/*
 * POSTs an email, a password and a device description to the email transfer endpoint without
 * authentication. The deserialized TransfersResponse is then exposed through Model.
 */
using Minerel.Manager;
using Minerel.Model.Auth;
using UnityNativeDeviceInfo;

namespace Minerel.Network
{
	public class TransfersEmailTask : ApiTask
	{
		public TransfersEmailTask():base()
		{
			Param = new TransfersEmailRequest ();
		}

		public TransfersEmailRequest Param
		{
			private set;
			get;
		}

		public TransfersResponse Model
		{
			set;
			get;
		}

		public override string Path
		{
			get
			{
				return "/auth/transfers/email";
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
			// The device is rebuilt on each PrepareRequest, replacing any device a caller put on
			// Param. It is sent as a nested JSON object.
			Param.device = new Device ();
			Param.device.unique_id = AuthUtil.RandomUDID();
			Param.device.platform = UnityNativeDeviceInfo.DeviceInfo.Instance.Platform();
			Param.device.device = UnityNativeDeviceInfo.DeviceInfo.Instance.Device();
			Param.device.device_model = UnityNativeDeviceInfo.DeviceInfo.Instance.DeviceName();
			Param.device.os_version = UnityNativeDeviceInfo.DeviceInfo.Instance.OSVersion();
			AddRequestBody("device", Param.device);
		}

		public override bool Parse()
		{
			return Parse<TransfersResponse> ();
		}
		/// <summary>
		/// When Parse fails, UpdateModel is skipped, so Model keeps its previous value.
		/// </summary>
		public override void UpdateModel()
		{
			Model = GetDeserialized <TransfersResponse> ();
		}

	}

}

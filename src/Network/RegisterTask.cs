/*
 * Registers a device without authentication by POSTing a generated unique id along with platform
 * and device details. It then saves the identifier from the response through AuthUtil and logs a
 * sign-up event.
 */
using Minerel.Model.Auth;
using UnityNativeDeviceInfo;
using Fabric.Answers;

namespace Minerel.Network
{
	public class RegisterTask : ApiTask
	{
		public RegisterTask () : base()
		{
		}

		public override string Path
		{
			get
			{
				return "/auth/registers";
			}
		}

		protected override bool RequireAuthDefault
		{
			get
			{
				return false;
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
			// These values are gathered in PrepareRequest, so they are read again on every
			// StartTask of the instance.
			AddRequestBody("unique_id", AuthUtil.RandomUDID());
			AddRequestBody("platform", UnityNativeDeviceInfo.DeviceInfo.Instance.Platform());
			AddRequestBody("device", UnityNativeDeviceInfo.DeviceInfo.Instance.Device());
			AddRequestBody("device_model", UnityNativeDeviceInfo.DeviceInfo.Instance.DeviceName());
			AddRequestBody("os_version", UnityNativeDeviceInfo.DeviceInfo.Instance.OSVersion());
		}

		public override bool Parse ()
		{
			return Parse<RegisterResponse> ();
		}

		public override void UpdateModel()
		{
			AuthUtil.SetIdentifier(GetDeserialized<RegisterResponse>().identifier);
			Answers.LogSignUp ();
		}
	}

}

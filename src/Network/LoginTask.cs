/*
 * Logs in by POSTing a SafetyNet attestation. It then stores the returned access token, secret and
 * expiry in the OAuth2 MAC token singleton and records login analytics events.
 */
using SafetyNet.Android;
using System;
using UnityEngine;
using Fabric.Answers;

namespace Minerel.Network
{
	public class LoginTask : ApiTask
	{
		public LoginTask () : base()
		{
		}
		public override string Path
		{
			get
			{
				return "/auth/login";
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

		public override bool Parse ()
		{
			return Parse<Model.Auth.LoginResponse> ();
		}

		public override void UpdateModel()
		{
			var response = this.GetDeserialized <Model.Auth.LoginResponse> ();
			// expiresIn is relative, so it is added to the client timestamp in the same units as
			// ClientTimeStamp. For example, 3600 with a clock of 1000 gives 4600.
			long expireAt = Convert.ToInt64(response.expiresIn) + Manager.TimeManager.ClientTimeStamp;

			OAuth2MacRails.OAuth2MacToken.Instance.AccessToken = response.accessToken;
			OAuth2MacRails.OAuth2MacToken.Instance.TokenSecret = response.secret;
			OAuth2MacRails.OAuth2MacToken.Instance.ExpireAt = expireAt;
			Answers.LogLogin ();
			GrowthPush.GetInstance().TrackEvent("Login");
		}

		protected override void PrepareRequest()
		{
			// RequireAuth is false here, so CreateHeader adds no MAC header and this grant is the
			// request's only Authorization value.
			AddHeader("Authorization", OAuth2MacRails.OAuth2MacToken.Instance.AuthorizationGrant());
			AddRequestBody("jws", SafetyNetClient.Jws);
			AddRequestBody("nonce", SafetyNetClient.Nonce);
		}
	}
}

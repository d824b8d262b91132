/*
 * Base for server API calls. A subclass supplies the path, the HTTP method and hook overrides, and
 * StartTask runs as a Unity coroutine that resets the result state, calls PrepareRequest, builds
 * the URL, headers and JSON body, and sends them through WebRequestHelper. The outcome is then
 * classified into Error. On success, the response headers feed CacheLifetime, RetryInterval, the
 * server clock and the asset version, and Parse then UpdateModel let the subclass turn
 * ResponseText into game state. Entries added through AddHeader and AddRequestBody stay on the
 * instance and are merged into every later request it sends.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Net;
using Minerel.Manager;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;

namespace Minerel.Network
{
	public abstract class ApiTask
	{
		/// <summary>
		/// Timeout handed to WebRequestHelper with each request. When the request comes back not
		/// done, StartTask reports ErrorType.TimeOut.
		/// </summary>
		private const float TimeoutSecond = 15.0f;

		private readonly string logPrefix;

		/// <summary>
		/// Outcome classes set by StartTask. None is the only value that leads on to header and
		/// body parsing.
		/// </summary>
		public enum ErrorType
		{
			LoginError,   // 未ログイン
			AccessForbidden,  // アクセス権限がない
			NeedVersionUp,  // アプリのバージョンアップが必要
			Maintenance,  // メンテナンス
			TimeOut,   // タイムアウト
			ServerError,  // サーバー側エラー
			ClientError,  // Httpのエラー
			NetworkError, // 端末／ネットワークのエラー
			None  // エラー無し
		}

		public enum RequestMethod
		{
			Get,
			Post,
			Put,
			Patch
		}

		public abstract string Path
		{
			get;
		}
		public abstract RequestMethod Method
		{
			get;
		}

		// Response全体
		public string ResponseText
		{
			private set;
			get;
		}
		/// <summary>
		/// Whole value of the Retry-After header when it parses as an integer, for example "120"
		/// gives 120. It is reset to 0 at each StartTask and stays 0 for any other form.
		/// </summary>
		public int RetryInterval
		{
			private set;
			get;
		}
		public bool Success
		{
			private set;
			get;
		}
		public ErrorType Error
		{
			private set;
			get;
		}
		/// <summary>
		/// Set only when the whole Cache-Control value parses as a long. For example, "3600" gives
		/// 3600, while "max-age=3600" leaves the 0 set at the start of StartTask.
		/// </summary>
		public long CacheLifetime
		{
			private set;
			get;
		}

		/// <summary>
		/// Seeded from RequireAuthDefault in the constructor. When true, CreateHeader adds an
		/// Authorization header signed for the URL and method. It can be changed after
		/// construction, before StartTask.
		/// </summary>
		public bool RequireAuth
		{
			set;
			get;
		}
		public bool CacheEnabled
		{
			set;
			get;
		}
		public bool RetryEnabled
		{
			set;
			get;
		}

		/// <summary>
		/// Fixed on the first StartTask of this instance and reused on later runs, so repeated
		/// requests from the same task send the same X-RequestVersion.
		/// </summary>
		private string requestVersion = null;

		/// <summary>
		/// パス中に{0}などの書式指定がある場合、そこに指定の引数が挿入される
		/// </summary>
		protected string[] pathArguments;

		/// <summary>
		/// Result of the last Parse&lt;T&gt;, read through GetDeserialized. It is null after a
		/// failed deserialization.
		/// </summary>
		protected object deserialized;

		protected virtual bool RequireAuthDefault
		{
			get
			{
				return true;
			}
		}
		protected virtual bool CacheEnabledDefault
		{
			get
			{
				return false;
			}
		}
		protected virtual bool RetryEnabledDefault
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The virtual defaults are read here in the base constructor, before the subclass
		/// constructor body runs, so overrides must not depend on subclass fields.
		/// </summary>
		public ApiTask()
		{
			this.RequireAuth = this.RequireAuthDefault;
			this.CacheEnabled = this.CacheEnabledDefault;
			this.RetryEnabled = this.RetryEnabledDefault;
			this.Error = ErrorType.None;
		}
		/// <summary>
		/// The arguments fill the {0}, {1} placeholders in Path when GetUrlString builds the URL.
		/// </summary>
		public ApiTask(params string[] args) : this()
		{
			this.pathArguments = args;
		}
		/// <summary>
		/// Uses an as-cast, so asking for a type other than the one given to Parse&lt;T&gt; returns
		/// null instead of throwing.
		/// </summary>
		public T GetDeserialized<T> () where T : class
		{
			return this.deserialized as T;
		}
		private Dictionary<string, string> headers = new Dictionary<string, string>();
		/// <summary>
		/// Null or empty values are dropped with a warning, and a repeated key replaces its earlier
		/// value. CreateHeader applies these after its own headers, so they can override them, for
		/// example Authorization.
		/// </summary>
		public void AddHeader(string key, string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				LogWarningFormat("空のヘッダーをセットすることは出来ません。 {0}:{1}", key, value);
				return;
			}
			headers[key] = value;
		}
		private Dictionary<string, object> requestBody = new Dictionary<string, object>();
		/// <summary>
		/// Indexer assignment means a key added again replaces the earlier value instead of adding
		/// a duplicate. For example, PrepareRequest re-adding its keys on a second StartTask does
		/// not duplicate them.
		/// </summary>
		public void AddRequestBody(string key, object value)
		{
			requestBody[key] = value;
		}
		public void AddRequestBody(Dictionary<string, object> bodies)
		{
			foreach (var item in bodies)
			{
				requestBody[item.Key] = item.Value;
			}
		}

		/// <summary>
		/// リクエスト情報を作る前に呼ばれる
		/// </summary>
		protected virtual void PrepareRequest()
		{
		}

		/// <summary>
		/// Called only after a request has been classified as ErrorType.None.
		/// </summary>
		private void ParseHeader (Dictionary<string, string> headers)
		{
			string assetVersion;

			if (headers.ContainsKey("X-AssetVersion"))
			{
				assetVersion = headers["X-AssetVersion"];
				// The stored current asset version is only seeded when it is absent. Every later
				// server value goes to ReservedNextAssetBundleVersion instead of overwriting it.
				if (!PlayerPrefs.HasKey("asset.version.current"))
				{
					PlayerPrefs.SetString("asset.version.current", assetVersion);
				}
				this.LogFormat("Asset version check ...  curr:{0} svr:{1}", GameDefine.AssetBundleVersion, assetVersion);
				GameDefine.ReservedNextAssetBundleVersion = assetVersion;
			}

			// Cache-Control header
			if (headers.ContainsKey("Cache-Control"))
			{
				long cacheLifeTime = 0L;
				if (Int64.TryParse(headers["Cache-Control"], out cacheLifeTime))
				{
					CacheLifetime = cacheLifeTime;
				}
			}

			// Date header
			DateTime date;
			if (headers.ContainsKey("Date"))
			{
				// A Date header that parses syncs TimeManager to the server clock. One that fails
				// to parse is ignored.
				if (DateTime.TryParse(headers["Date"], out date))
				{
					TimeManager.Sync(date);
				}
			}

			int retryAfterTime;
			// Retry-After header
			if (headers.ContainsKey("Retry-After"))
			{
				if(Int32.TryParse(headers["Retry-After"],out retryAfterTime))
				{
					RetryInterval = retryAfterTime;
				}
			}

			return;
		}

		/// <summary>
		/// Subclasses that keep the default Parse, which returns false, never reach UpdateModel
		/// through this path.
		/// </summary>
		private void ParseBody (string responseText)
		{
			if (this.Parse())
			{
				UpdateModel();
			}
			else
			{
				LogWarning("レスポンスのパースに失敗.");
			}
		}

		/// <summary>
		/// Both branches return NetworkError. The host-resolution check only changes the log
		/// message.
		/// </summary>
		private ErrorType ParseSystemError (string errorMessage)
		{
			if (errorMessage.Contains("Cannot resolve destination host"))
			{
				LogWarning("接続先ホストを解決できませんでした.");
				return ErrorType.NetworkError;
			}
			LogWarningFormat("不明なエラー. message:{0}", errorMessage);
			return ErrorType.NetworkError;
		}

		/// <summary>
		/// Specific codes are mapped first. Anything else falls back to its hundreds digit through
		/// integer division: 418 / 100 = 4 gives ClientError and 500 gives ServerError, while 200,
		/// 204 or 302 give None and count as success.
		/// </summary>
		private ErrorType ParseRequestError(long responseCode)
		{
			switch(responseCode)
			{
			case 401: // OAuth2 Error
				return ErrorType.LoginError;
			case 403:
				return ErrorType.AccessForbidden;
			case 404:
				return ErrorType.ClientError;
			case 406:
				return ErrorType.NeedVersionUp;
			case 502:
				return ErrorType.NetworkError;
			case 503:
				return ErrorType.Maintenance;
			case 504:
				return ErrorType.TimeOut;
			}
			switch(responseCode / 100)
			{
			case 4:
				return ErrorType.ClientError;
			case 5:
				return ErrorType.ServerError;
			}
			return ErrorType.None;
		}

		public System.Collections.IEnumerator StartTask()
		{
			Log("Start request.");

			// Result state is reset so that a rerun of the same instance does not report the
			// previous outcome.
			ResponseText = null;
			RetryInterval = 0;
			Success = false;
			Error = ErrorType.None;
			CacheLifetime = 0;

			// リクエストの初期化
			// このタスクのリクエスト全体で共通のバージョンを使いたいので初期化判定で固定
			if (requestVersion == null) { requestVersion = TimeUtil.ToUnixTimeWithMilliseconds (DateTime.Now).ToString (); }
			// Runs before the URL, headers and body are built, so subclasses can add body entries
			// and headers here, or set the values Path reads.
			PrepareRequest();

			// Create WebRequest
			WebRequestHelper.Data requestData = new WebRequestHelper.Data();
			requestData.url = GetUrlString();
			requestData.method = GetMethodString();
			requestData.requestHeaders = CreateHeader(requestData.url, requestData.method);
			requestData.body = CreateBody();
			requestData.timeout = TimeoutSecond;

			// Send WebRequest
			LogFormat("Send request. {1}:{0}", requestData.url, requestData.method);
			// The coroutine suspends until WebRequestHelper finishes. The response is then read
			// from the same requestData object.
			yield return WebRequestHelper.SendRequest(requestData);

			// Request Response
			if (requestData.isDone) {
				LogFormat("responseHeader:{0}", requestData.responseHeaders.DebugDump());
				LogFormat("responseBody:{0}", requestData.responseText);
				ResponseText = requestData.responseText;
			}

			// Request Check
			if (!requestData.isDone) {
				Error = ErrorType.TimeOut;
			}
			else if (requestData.isError) {
				Error = this.ParseSystemError(requestData.errorMessage);
			}
			else {
				Error = this.ParseRequestError(requestData.responseCode);
			}
			if (Error != ErrorType.None)
			{
				LogWarningFormat("Request faild. status:{0} error:{1}", requestData.responseCode, Error);
				// A failure leaves Success false and skips header and body parsing.
				yield break;
			}
			LogFormat("Request success. status:{0}", requestData.responseCode);

			this.ParseHeader (requestData.responseHeaders);
			// A 204 reply has no body to parse, so UpdateModel is called directly. The
			// deserialized field then holds whatever the last Parse left, which is null on a first
			// run.
			if (requestData.responseCode != 204)
			{
				this.ParseBody (requestData.responseText);
			}
			else
			{
				this.UpdateModel();
			}
			// Success reflects only the HTTP outcome. It is also set when Parse returned false.
			Success = true;
			yield break;
		}

		// 子クラスに呼び出して貰うメソッド

		// ResponseTextから読み取れる範囲の情報を読み取り
		// Modelクラスにセットしておいてもらいたい
		public virtual void UpdateModel()
		{
		}

		/// <summary>
		/// The default reports failure, so tasks without an override skip UpdateModel except on a
		/// 204 reply.
		/// </summary>
		public virtual bool Parse()
		{
			return false;
		}
		/// <summary>
		/// Deserializes ResponseText into T with JsonFx. Any exception is logged, deserialized is
		/// cleared and the method returns false.
		/// </summary>
		protected bool Parse<T>()
		{
			bool result;
			try {
				this.deserialized = JsonReader.Deserialize(ResponseText, typeof(T));
				result = true;
			}
			catch (Exception e) {
				UnityEngine.Debug.LogException (e);
				deserialized = null;
				result = false;
			}
			return result;
		}

		// private methods

		private string GetUrlString()
		{
			string path = this.Path;
			// Without arguments, Path is used as is and any braces stay literal. Fewer arguments
			// than placeholders makes string.Format throw a FormatException. For example,
			// "/characters/{0}/awakenings/{1}" with "12" and "3" gives
			// "/characters/12/awakenings/3".
			if (pathArguments != null && pathArguments.Length > 0)
			{
				path = string.Format(path, (object[])pathArguments);
			}
			return GameDefine.GameServerUrl + path;
		}
		private string GetMethodString()
		{
			switch(this.Method)
			{
			case RequestMethod.Get:
				return "GET";
			case RequestMethod.Post:
				return "POST";
			case RequestMethod.Put:
				return "PUT";
			case RequestMethod.Patch:
				return "PATCH";
			}
			return null;
		}
		/// <summary>
		/// Fixed headers come first, then authorization, then caller headers, so later entries win
		/// on equal keys.
		/// </summary>
		private Dictionary <string,string> CreateHeader (string url, string method)
		{
			Dictionary <string,string> headers = new Dictionary<string, string>();
			headers ["X-Platform"] = UnityNativeDeviceInfo.DeviceInfo.Instance.Platform();
			headers ["X-ClientVersion"] = UnityNativeDeviceInfo.DeviceInfo.Instance.AppVersionName();
			headers ["X-RequestVersion"] = requestVersion;
			if (this.RequireAuth)
			{
				// The MAC authorization value is computed from the full URL and the method string,
				// so both must be final before this call.
				headers ["Authorization"] = OAuth2MacRails.OAuth2MacToken.Instance.AuthorizationHeader(new Uri(url), method);
			}
			foreach (var item in this.headers)
			{
				headers[item.Key] = item.Value;
			}
			this.LogFormat("requestHeaders:{0}", headers.DebugDump());
			return headers;
		}
		private byte[] CreateBody ()
		{
			// With no body entries, the request body is null rather than an empty JSON object.
			if (this.requestBody.Count == 0)
			{
				return null;
			}
			string jsonBody = JsonWriter.Serialize(this.requestBody);
			this.LogFormat("requestBody:{0}", jsonBody);
			return Encoding.UTF8.GetBytes(jsonBody);
		}

		// Logger----------------------

		protected void Log(string text)
		{
		}

		protected void LogFormat(string text, params object[] formatParams)
		{
		}

		protected void LogWarning(string text)
		{
		}

		protected void LogWarningFormat(string text, params object[] formatParams)
		{
		}

	}
}

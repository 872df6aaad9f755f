// Stand-in for the Facebook SDK for Unity (Facebook): signs in the one test account named by the "AccountId" setting ("fail" fails).
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	class Result : ILoginResult, IGraphResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public AccessToken AccessToken { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; internal set; }
		public string TokenString { get; internal set; }
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		/// <summary>
		/// Calls onInitComplete at once and ignores onHideUnity and authResponse, while the SDK's
		/// Init loads asynchronously.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		/// <summary>
		/// The permissions are ignored and no sign-in dialog opens; the callback runs before this
		/// call returns.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			string account = Engine.Setting("AccountId", "test-account");
			Result r = new Result();
			if (!IsInitialized) r.Error = "FB.Init has not been called";
			else if (account == "fail") r.Error = "Sign-in failed for the test account";
			else
			{
				AccessToken.CurrentAccessToken = new AccessToken { UserId = account, TokenString = "token-" + account };
				r.AccessToken = AccessToken.CurrentAccessToken;
				r.ResultDictionary = new Dictionary<string, object> { { "user_id", account }, { "access_token", r.AccessToken.TokenString } };
				r.RawResult = System.Text.Json.JsonSerializer.Serialize(r.ResultDictionary);
			}
			Debug.Log("FB.LogInWithReadPermissions: " + (r.Error ?? "signed in " + account));
			if (callback != null) callback(r);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		// The Graph API: only "me" (the signed-in user's id and name) is answered.
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Result r = new Result();
			string path = query.TrimStart('/').Split('?')[0];
			if (!IsLoggedIn) r.Error = "Not signed in";
			else if (path != "me") r.Error = "Unsupported Graph API query: " + query;
			else
			{
				string id = AccessToken.CurrentAccessToken.UserId;
				// The name repeats the account id, where the Graph API gives the user's name;
				// method and formData are ignored.
				r.ResultDictionary = new Dictionary<string, object> { { "id", id }, { "name", id } };
				r.RawResult = System.Text.Json.JsonSerializer.Serialize(r.ResultDictionary);
			}
			if (callback != null) callback(r);
		}
	}
}

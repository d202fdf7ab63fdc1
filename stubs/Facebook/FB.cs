// Stand-in for the Facebook SDK's sign-in and share service: one stand-in user who is granted what
// the game asks; the Graph calls the game makes are answered from that state; shares are logged.
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST }

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}
	public interface IGraphResult : IResult { }
	public interface ILoginResult : IResult { }
	public interface IShareResult : IResult { }

	class Result : IGraphResult, ILoginResult, IShareResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
		public IDictionary<string, object> ResultDictionary { get { return Json.Deserialize(RawResult ?? "") as Dictionary<string, object>; } }
	}

	public sealed class FB : ScriptableObject
	{
		internal const string UserId = "100000000000001";
		static readonly List<string> granted = new List<string>();

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		/// <summary>
		/// onHideUnity is never called in this stub, while the SDK calls it as its dialogs hide and
		/// show the game.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		/// <summary>
		/// Empty: no app-activation event is sent, while the SDK logs one to Facebook.
		/// </summary>
		public static void ActivateApp() { }

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			foreach (string p in permissions ?? new string[0])
				if (!granted.Contains(p)) granted.Add(p);
			IsLoggedIn = true;
			Debug.Log("[Facebook] user " + UserId + " logged in, granted " + string.Join(", ", granted));
			callback?.Invoke(new Result { RawResult = "{\"user_id\":\"" + UserId + "\"}" });
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
			granted.Clear();
			Debug.Log("[Facebook] user " + UserId + " logged out");
		}

		/// <summary>Answers /me/permissions and /me?fields=id for the logged-in user.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Result result = new Result();
			if (!IsLoggedIn) result.Error = "An active access token must be used to query information about the current user.";
			else if (query == "/me/permissions")
				result.RawResult = "{\"data\":[" + string.Join(",", granted.ConvertAll(p => "{\"permission\":\"" + p + "\",\"status\":\"granted\"}")) + "]}";
			else if (query == "/me?fields=id") result.RawResult = "{\"id\":\"" + UserId + "\"}";
			else result.Error = "Unsupported request: " + query;
			callback?.Invoke(result);
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "",
			Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			Result result = new Result();
			if (!IsLoggedIn) result.Error = "Not logged in";
			else
			{
				Debug.Log("[Facebook] shared \"" + linkName + "\" (" + linkCaption + ") " + linkDescription + " picture " + picture);
				result.RawResult = "{\"postId\":\"" + UserId + "_" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "\"}";
			}
			callback?.Invoke(result);
		}
	}
}

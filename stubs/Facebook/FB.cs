// Stand-in for the Facebook SDK's FB API (the sign-in service is not available here): a profile given
// by the FB_PROFILE environment variable or FB.Profile (JSON: id, name, optional first_name, last_name,
// gender, locale, friends [{id, name}]) signs in; without one, Login reports a cancel. Callbacks run
// on the next frame, as the SDK answers later.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Facebook;
using UnityEngine;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate(FBResult result);
	public enum HttpMethod { GET }
}

public class FBResult
{
	public string Error;
	public string Text;

	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}
}

public class FBSettings
{
	/// <summary>
	/// The value is fixed here, while the SDK reads AppId from the app's Facebook settings.
	/// </summary>
	public static string AppId = "FACEBOOK_STAND_IN_APP_ID";
}

public class FB
{
	/// <summary>The profile that a sign-in gets; tests set it, the Player reads FB_PROFILE.</summary>
	public static string Profile = Environment.GetEnvironmentVariable("FB_PROFILE");

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = string.Empty;
	public static string AccessToken { get; private set; } = string.Empty;

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
	{
		IsInitialized = true;
		Later(() => onInitComplete());
	}

	/// <summary>
	/// The scope is ignored and no sign-in dialog is shown, unlike the SDK, which asks the user.
	/// </summary>
	public static void Login(string scope, FacebookDelegate callback)
	{
		JsonObject profile = ProfileJson();
		if (profile != null)
		{
			IsLoggedIn = true;
			UserId = (string)profile["id"];
			AccessToken = "token-" + UserId + "-" + Guid.NewGuid().ToString("N");
		}
		Later(() => callback(new FBResult(IsLoggedIn ? "{\"access_token\":\"" + AccessToken + "\"}" : "{\"cancelled\":true}")));
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		UserId = AccessToken = string.Empty;
	}

	/// <summary>
	/// The method is ignored and only /me queries are answered, from the profile, while the SDK
	/// sends any Graph API request.
	/// </summary>
	public static void API(string query, HttpMethod method, FacebookDelegate callback)
	{
		JsonObject profile = IsLoggedIn ? ProfileJson() : null;
		if (profile == null || !query.StartsWith("/me"))
		{
			Later(() => callback(new FBResult(string.Empty, "not signed in or unknown query: " + query)));
			return;
		}
		string name = (string)profile["name"];
		JsonObject me = new JsonObject
		{
			["id"] = UserId,
			["name"] = name,
			["first_name"] = (string)profile["first_name"] ?? name.Split(' ')[0],
			["last_name"] = (string)profile["last_name"] ?? name.Substring(name.Split(' ')[0].Length).Trim(),
		};
		foreach (string key in new[] { "gender", "locale", "email" })
			if (profile[key] != null)
				me[key] = (string)profile[key];
		if (profile["friends"] is JsonArray friends)
			me["friends"] = new JsonObject { ["data"] = friends.DeepClone() };
		string text = me.ToJsonString();
		Later(() => callback(new FBResult(text)));
	}

	/// <summary>
	/// No request dialog is shown, unlike the SDK, and excludeIds, maxRecipients and data are
	/// ignored.
	/// </summary>
	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
		int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		JsonObject answer = new JsonObject { ["request"] = Guid.NewGuid().ToString("N"), ["message"] = message, ["title"] = title };
		if (to != null)
			answer["to"] = new JsonArray(to.Select(id => (JsonNode)id).ToArray());
		if (filters != null)
			answer["filters"] = new JsonArray(filters.Select(f => (JsonNode)f.ToString()).ToArray());
		Debug.Log("FB.AppRequest " + answer.ToJsonString());
		if (callback != null)
			Later(() => callback(new FBResult(answer.ToJsonString())));
	}

	/// <summary>
	/// Nothing is posted and no feed dialog is shown, unlike the SDK, and toId, picture and the
	/// action fields are ignored.
	/// </summary>
	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
		string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
		Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
	{
		JsonObject answer = new JsonObject { ["post_id"] = UserId + "_" + Guid.NewGuid().ToString("N"), ["link"] = link, ["caption"] = linkCaption, ["description"] = linkDescription };
		Debug.Log("FB.Feed " + answer.ToJsonString());
		if (callback != null)
			Later(() => callback(new FBResult(answer.ToJsonString())));
	}

	public class Canvas
	{
		/// <summary>Canvas payments are not available here: every payment answers unpaid.</summary>
		public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
			string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate callback = null)
		{
			string text = new JsonObject { ["product"] = product, ["quantity"] = quantity, ["status"] = "unpaid" }.ToJsonString();
			Debug.Log("FB.Canvas.Pay " + text);
			if (callback != null)
				Later(() => callback(new FBResult(text, "payment not completed")));
		}
	}

	private static JsonObject ProfileJson()
	{
		return string.IsNullOrEmpty(Profile) ? null : JsonNode.Parse(Profile) as JsonObject;
	}

	private static void Later(Action action)
	{
		if (FBCallbacks.instance == null)
			FBCallbacks.instance = new GameObject("FBCallbacks").AddComponent<FBCallbacks>();
		FBCallbacks.instance.pending.Add(action);
	}
}

/// <summary>Runs the SDK's answers on the frame after the call.</summary>
public class FBCallbacks : MonoBehaviour
{
	public static FBCallbacks instance;
	public List<Action> pending = new List<Action>();

	private void Update()
	{
		List<Action> due = new List<Action>(pending);
		pending.Clear();
		foreach (Action action in due)
			action();
	}
}

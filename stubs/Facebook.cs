// Stand-in for the Facebook SDK sign-in (FB, FBResult, Facebook.HttpMethod and the callback delegates),
// answering from the account file facebook-account.json in Application.persistentDataPath:
//   {"id":"...","first_name":"...","friends":[{"id":"...","first_name":"..."}, ...]}
// Without that file Login answers with Error set and stays logged out. Also a replacement for the
// SDK's Facebook.MiniJSON.Json.Deserialize, handing on to System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Facebook;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod
	{
		/// <summary>
		/// Only GET here; the SDK's HttpMethod also has POST and DELETE.
		/// </summary>
		GET
	}

	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate(FBResult result);
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		// Objects become Dictionary<string, object>, arrays List<object>, whole numbers long, other
		// numbers double. Text that is not JSON gives null.
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				using (JsonDocument document = JsonDocument.Parse(json))
					return ToObject(document.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToObject(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject())
						dictionary[property.Name] = ToObject(property.Value);
					return dictionary;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
						list.Add(ToObject(item));
					return list;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					long number;
					if (element.TryGetInt64(out number))
						return number;
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}

public class FBResult
{
	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }

	public string Error { get; private set; }
}

public static class FB
{
	static int requestCount;

	public static bool IsInitialized { get; private set; }

	public static bool IsLoggedIn { get; private set; }

	public static string UserId { get; private set; } = string.Empty;

	public static string AccessToken { get; private set; } = string.Empty;

	static string AccountPath
	{
		get { return Path.Combine(Application.persistentDataPath, "facebook-account.json"); }
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		// onInitComplete runs before Init returns, and onHideUnity and authResponse are ignored,
		// while the SDK's Init completes later.
		IsInitialized = true;
		if (onInitComplete != null)
			onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		// The scope is ignored and no login dialog is shown, unlike the SDK's Login.
		JsonElement? account = ReadAccount();
		if (account == null)
		{
			Debug.Log("FB login failed: no account file " + AccountPath);
			Answer(callback, null, "no Facebook account (" + AccountPath + " does not exist)");
			return;
		}
		UserId = account.Value.GetProperty("id").GetString();
		AccessToken = "stand-in-token-" + UserId;
		IsLoggedIn = true;
		Debug.Log("FB logged in as " + UserId);
		Answer(callback, JsonSerializer.Serialize(new Dictionary<string, object> { { "is_logged_in", true }, { "user_id", UserId }, { "access_token", AccessToken } }), null);
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		UserId = string.Empty;
		AccessToken = string.Empty;
	}

	// "me" answers {"id","first_name"}; "me/friends" answers {"data":[the account file's friends]}.
	public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData)
	{
		// The method and formData are ignored, while the SDK sends them with any Graph API path.
		JsonElement? account = IsLoggedIn ? ReadAccount() : null;
		if (account == null)
		{
			Answer(callback, null, "not logged in");
			return;
		}
		JsonElement friends;
		if (query == "me")
		{
			Answer(callback, JsonSerializer.Serialize(new Dictionary<string, object> { { "id", account.Value.GetProperty("id").GetString() }, { "first_name", account.Value.GetProperty("first_name").GetString() } }), null);
		}
		else if (query == "me/friends")
		{
			object data = account.Value.TryGetProperty("friends", out friends) ? (object)friends : new object[0];
			Answer(callback, JsonSerializer.Serialize(new Dictionary<string, object> { { "data", data } }), null);
		}
		else
		{
			Answer(callback, null, "query not supported by the stand-in: " + query);
		}
	}

	// Answers {"request":"...","to":[the ids asked for]}, as if every recipient was sent the request.
	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
	{
		// No request dialog is shown, and filters, excludeIds, maxRecipients, data and title are
		// ignored.
		if (!IsLoggedIn)
		{
			Answer(callback, null, "not logged in");
			return;
		}
		string[] recipients = to != null ? to : new string[0];
		requestCount++;
		Debug.Log("FB app request \"" + message + "\" to [" + string.Join(",", recipients) + "]");
		Answer(callback, JsonSerializer.Serialize(new Dictionary<string, object> { { "request", "request-" + requestCount }, { "to", recipients } }), null);
	}

	static JsonElement? ReadAccount()
	{
		if (!File.Exists(AccountPath))
			return null;
		using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(AccountPath)))
			return document.RootElement.Clone();
	}

	// An error answer also carries {"error": message} as its text, so callers that parse the text
	// see the error there.
	static void Answer(FacebookDelegate callback, string text, string error)
	{
		if (error != null)
			text = JsonSerializer.Serialize(new Dictionary<string, object> { { "error", error } });
		if (callback != null)
			callback(new FBResult(text, error));
	}
}

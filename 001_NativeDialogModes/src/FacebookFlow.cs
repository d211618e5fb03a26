/*
 * Signs the player into Facebook, initializing the SDK first if needed, then fetches the player's
 * own id and first name into PlayerProgressSync. Login leads to FB.Init or FB.Login, and their
 * callbacks lead to EndFlow. OnDataResponse ends the flow by raising OnLoginCompleted or
 * OnLoginFailed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using UnityEngine;
using Facebook.MiniJSON;
public sealed class FacebookFlow {

	/// <summary>
	/// Set when a login starts and cleared only on success; it is read only for the log in
	/// canLogin.
	/// </summary>
	private bool loginCalled;
	
	public event Action OnLoginCompleted = delegate {};

	public event Action OnLoginFailed = delegate{};

	public bool canLogin
	{
		get {
			Debug.Log("FB.IsLoggedIn: " + FB.IsLoggedIn + "| loginCalled: " + loginCalled);
			// facebook can be logged in already, or not. That's why we can log in.
			return true;	
		}

	}

	public bool canLogOut
	{
		get{
			return true;
		}
	}

	public void Login () 
	{
		Debug.Log("Login()");
		
		if(canLogin)
		{
			loginCalled = true;
			// Init's callback continues the flow and logs in if no session is active.
			if(!FB.IsInitialized)
			{
				Debug.Log ("Initializing FB.");
				FB.Init (OnLoginInitResponse);
			}
			else
			{
				Debug.Log("Logging in :: FB.IsLoggedIn ? " + FB.IsLoggedIn);
				if(!FB.IsLoggedIn)
				{
					Debug.Log("FB.Login.");
					// Only the email permission is requested.
					FB.Login ("email", OnLoginResponse);
				}
				else
				{
					Debug.Log("FB Already Logged in.");
					// Reuses the init callback, which sees an initialized, logged-in SDK and goes
					// straight to EndFlow.
					OnLoginInitResponse();
				}
            }
		}
		else
		{
			Debug.Log("Can't login");
			OnLoginFailed();

		}
	}

	private void OnLoginInitResponse () 
	{
		if(FB.IsInitialized)
		{
			if (!FB.IsLoggedIn) 
			{
				FB.Login ("email", OnLoginResponse);
			} 
			else
			{
				Debug.Log("Already Logged");
				EndFlow();
			}
		}
		else
		{
			Debug.LogWarning("Initialization Error");
			OnLoginFailed();
		}
	}

	private void OnLoginResponse (FBResult result)
	{
		Debug.Log ("OnLoginResponse");
		if (FB.IsLoggedIn) 
		{
			// App is good to go
			EndFlow ();
		}
		else
		{
			Debug.LogWarning("Login Failed: " + result.Error);
			OnLoginFailed();
		}
	}

	public void Logout () 
	{
		Debug.Log("FB Logout called");

		FB.Logout ();
	}

	void EndFlow () 
	{
		var queryParam = new Dictionary<string, string> { {"fields", "id,first_name"} };
		queryParam ["access_token"] = FB.AccessToken;

		Debug.Log(FB.UserId);

		// Graph path of the signed-in user, read with the fields named above.
		const string fbQueryString = "me";
		queryParam ["access_token"] = FB.AccessToken;

		FB.API(fbQueryString, HttpMethod.GET, OnDataResponse, queryParam);

	}

	void OnDataResponse(FBResult result)
	{
		var jsonResult = string.IsNullOrEmpty (result.Error) ? Json.Deserialize (result.Text) as IDictionary : null;

		// A response without these fields ends the flow with OnLoginFailed.
		if (jsonResult == null || jsonResult ["first_name"] == null || jsonResult ["id"] == null)
		{
			Debug.LogWarning("Profile request failed: " + result.Error);
			OnLoginFailed();
			return;
		}
		// ParseFlow later writes these values to the Parse user, and friends' lists match them by
		// fbid.
		PlayerProgressSync.UserName = jsonResult ["first_name"].ToString ();
		PlayerProgressSync.FbId = jsonResult ["id"].ToString ();
		loginCalled = false;
		OnLoginCompleted ();
	}
}

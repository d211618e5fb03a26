/*
 * Signs the player into Parse with their Facebook id and token, writes their name and Facebook id
 * to the Parse user, and raises OnLoginCompleted. LogInOrCreateUser reuses a current user that is
 * already authenticated and logs in otherwise. The login continuation is posted through
 * MainThread.Call before it touches the user. Create instead signs up a user named after the
 * device and finishes the same way.
 */
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using UnityEngine;
using Parse;

public sealed class ParseFlow {

    /// <summary>
    /// Set when the flow completes; nothing here, Logout included, clears it.
    /// </summary>
    public bool isReady;
    public event Action OnLoginCompleted = delegate {};

    
	public ParseUser user
    {
        get;
        private set;
    }
    
	public void LogInOrCreateUser()
    {
		// A cached user that is not authenticated logs in again, just as when there is no user.
		user = ParseUser.CurrentUser;
        
        if (user == null)
        {
            // Not logged in yet. Either GO to login, or CREATE user
            Login ();
        }
        else if (! user.IsAuthenticated)
        {

            Login ();
        }
        else
        {

            EndFlow ();
        }
    }

    public void Login()
    {
        // If user is not created, this guy will be dumb and do nothing
        const string emptyfbUser = "ERROR";
        const string emptyfbToken = "ERROR";
		string fbUser = !string.IsNullOrEmpty(FB.UserId) ? FB.UserId : emptyfbUser;
		string fbToken = !string.IsNullOrEmpty(FB.AccessToken) ? FB.AccessToken : emptyfbToken;

		Debug.Log (string.Format ("Parse Login with FBUser:\"{0}\"", fbUser));

		// The expiry given for the Facebook token is a week from now.
		ParseFacebookUtils.LogInAsync (fbUser, fbToken, DateTime.Now.AddDays (7))
			.ContinueWith (LoginCallback);
	}
    
	private void LoginCallback(Task t)
    {        
		// Queues LoginCallbackMain through MainThread.Call instead of handling the task on the
		// continuation's thread.
		MainThread.Call(() => LoginCallbackMain(t));
    }
    
	private void LoginCallbackMain(Task t)
    {
        // A failed login logs each inner exception and returns without calling EndFlow.
        // OnLoginCompleted is then never raised, and FaceParseConnection.loggedIn stays false.
        if (t.Exception != null)
        {
            Debug.LogWarning(" ----- [ Parse Login Exception BEGIN ] -----");

            Debug.LogWarning(string.Format("\tAggregate Exception MESSAGE: {0}\n\n\tAggregate Exception SOURCE: {1}\n\n\tAggregate Exception TRACE: {2}\n\n\tAggregate Exception TARGET: {3}\n\n\tAggregate Exception HELP LINK: {4}",t.Exception.Message, t.Exception.Source, t.Exception.StackTrace, t.Exception.TargetSite,t.Exception.HelpLink));

            int length = t.Exception.InnerExceptions.Count;
            if(length > 0)
            {
                for(int i=0;i<length;i++)
                {
                    ParseException exception = (ParseException) t.Exception.InnerExceptions[i];
                    
                    Debug.LogWarning(string.Format("\tInner Exception CODE: {0}\n\n\tInner Exception MESSAGE: {1}\n\n\tInner Exception SOURCE: {2}\n\n\tInner Exception TRACE: {3}\n\n\tInner Exception TARGET: {4}\n\n\tInner Exception HELP LINK: {5}\n",exception.Code,exception.Message,exception.Source,exception.StackTrace,exception.TargetSite,exception.HelpLink));

                }
            }
            Debug.LogWarning(" ----- [ Parse Login Exception END ] -----");

            return;
		}
		if(t.IsCompleted && !t.IsFaulted) {
			string name;
			string fbId;
			
			// With no profile name from FacebookFlow, fixed placeholder values are stored instead.
			if (string.IsNullOrEmpty (PlayerProgressSync.UserName)) {
				name = "NAME_ERROR";
				fbId = "123456789";
			} else {
				name = PlayerProgressSync.UserName;
				fbId = PlayerProgressSync.FbId;
			}
			ParseUser.CurrentUser ["Name"] = name;
			ParseUser.CurrentUser ["fbid"] = fbId;
			// The save is not awaited; EndFlow runs straight away.
			ParseUser.CurrentUser.SaveAsync ();
		}
		EndFlow ();
	}

    /// <summary>
    /// Signs up a user named by the device's unique identifier. On success EndFlow runs, as after a
    /// login; on failure only a warning is logged.
    /// </summary>
    public void Create()
    {
        user = new ParseUser();

        user.Username = SystemInfo.deviceUniqueIdentifier;
        // A random password: one derived from the device id, which is the user name, would let
        // anyone who knows the id sign in. Nothing signs in with it again; logins go through
        // Facebook (Login).
        byte[] secret = new byte[16];
        RandomNumberGenerator.Create().GetBytes(secret);
        user.Password = Convert.ToBase64String(secret);
        
        user.SignUpAsync().ContinueWith(CreateCallback);

    }
    
	private void CreateCallback(Task t)
	{
		MainThread.Call(() => CreateCallbackMain(t));
	}

	private void CreateCallbackMain(Task t)
	{
		if(t.Exception != null)
        {
            Debug.LogWarning(t.Exception.ToString());
            return;
        }
        EndFlow ();
	}

    public void Logout()
    {
        ParseUser.LogOut ();
    }
 
	/// <summary>
	/// Raises OnLoginCompleted, which FaceParseConnection subscribes to during its Login.
	/// </summary>
	private void EndFlow()
    {
        isReady = true;
        OnLoginCompleted();
    }
}

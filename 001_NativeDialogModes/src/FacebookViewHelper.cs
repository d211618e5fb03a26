/*
 * Queues parameterless callbacks for friend loading and login and runs them from Update once
 * either handler sets the dispatch flag. Each handler unsubscribes itself from its
 * FaceParseConnection event, so it reacts once per subscription. A dispatch runs and empties both
 * queues, whichever event set the flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Parse;

public class FacebookViewHelper : MonoBehaviour
{
    #region Variables
    bool dispatchEvents;
    public FacebookTabView view;

    private List<Action> _friendsMethods;
    #endregion
    #region Getters/Setters
    /// <summary>
    /// The list is created on access, so reading it after Dispose gives a fresh empty list.
    /// </summary>
    List<Action> friendsMethods //Methods
    {
        get
        {
            if (_friendsMethods == null)
                _friendsMethods = new List<Action>();
            return _friendsMethods;
        }
    }

    private List<Action> _loginMethods;
    List<Action> loginMethods //Methods
    {
        get
        {
            if (_loginMethods == null)
                _loginMethods = new List<Action>();
            return _loginMethods;
        }
    }
    #endregion

    #region Callbacks
    public void HandleFriendsLoaded(List<FriendData> data)
    {
        FaceParseConnection.OnFriendsLoaded -= HandleFriendsLoaded;
        // The callbacks run later in Update, not inside this handler.
        dispatchEvents = true;
    }

    public void HandleLogin()
    {
        FaceParseConnection.OnParseLoggedIn -= HandleLogin;
        dispatchEvents = true;
    }
    #endregion

    #region Local
    public void RegisterLoginCallback(Action callback = null)
    {
        loginMethods.Add(callback);
    }
    public void RegisterFriendCallback(Action callback = null)
    {
        friendsMethods.Add(callback);
    }
    #endregion
    #region Destroy
    public void Dispose()
    {
        if (_friendsMethods != null)
        {
            _friendsMethods.Clear();
            _friendsMethods = null;
        }
        if (_loginMethods != null)
        {
            _loginMethods.Clear();
            _loginMethods = null;
        }

        view = null;
    }
    #endregion
    #region Monobehaviour
    public void Update()
    {
        if (dispatchEvents)
        {
            if (friendsMethods.Count > 0)
            {
                // Count is read again on each pass, so a friends callback registered by another
                // callback during the loop also runs in this dispatch.
                for (int i = 0; i < friendsMethods.Count; ++i)
                {
                    friendsMethods[i]();
                }
                friendsMethods.Clear();
            }
            if (loginMethods.Count > 0)
            {
                for (int i = 0; i < loginMethods.Count; ++i)
                {
                    loginMethods[i]();
                }
                loginMethods.Clear();
            }
            // Callbacks registered after this point wait until a handler sets the flag again.
            dispatchEvents = false;
        }
    }
    #endregion
}

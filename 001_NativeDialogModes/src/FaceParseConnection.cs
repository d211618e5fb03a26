/*
 * Connects the player to Facebook and then to Parse, loads their Facebook friends and the game
 * progress of those who play, and runs Parse queries for other classes. Awake builds the
 * FacebookFlow and ParseFlow and publishes a static facade, which forwards every call to the
 * single live component. Login chains Facebook login into Parse login and ends by raising
 * OnParseLoggedIn. GetFriends chains three steps: the Graph friends request, a cloud function that
 * returns the friends' Parse users, and a Progress query. These fill FriendsProgress and raise
 * OnFriendsLoaded. canLoadFriends lets only one friend chain run at a time and reopens on each
 * failure.
 */
using System;
using Facebook;
using Facebook.MiniJSON;
using UnityEngine;
using Parse;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class FaceParseConnection : MonoBehaviour
{
	// delegates
	public delegate void FaceParseCallback ();

	public delegate void FaceParseFriendResponse (List<FriendData> data);

	/// <summary>
	/// Receives the query results as a list, or null when the query failed.
	/// </summary>
	public delegate void FaceParseResponseDelegate<T>(List<T> response);
	
	// events

	public static event FaceParseCallback OnFacebookLoginFailed = delegate{};

	public static event FaceParseCallback OnParseLoggedIn = delegate{};

	/// <summary>
	/// The only place that raises this event posts it through MainThread.Call, with just the
	/// friends that have a Progress record. Each event starts with an empty delegate, so it can be
	/// raised without a null check.
	/// </summary>
	public static event FaceParseFriendResponse OnFriendsLoaded = delegate(List<FriendData> a) {};

	/// <summary>
	/// Set in Awake and read by every facade member, so facade calls made before Awake throw on the
	/// null reference.
	/// </summary>
	private static FaceParseConnection _instance;

	// public properties

	public bool friendsLoaded { get; private set;}
	public bool loggedIn { get; private set;}
	/// <summary>
	/// Null until Awake; a later Awake replaces both this facade and _instance.
	/// </summary>
	public static FaceParseConnectionFacade instance{ get; private set;}
	public bool canLoadFriends { get; private set;}

	// private members

	private FacebookFlow facebook;
	private ParseFlow parse;
	/// <summary>
	/// Numbers each ParseRequest in the log; the first query is 0.
	/// </summary>
	private int parseQuery;

	// lifecycle

	void Awake ()
	{
		// Keeps login state and both flows alive across scene loads.
		DontDestroyOnLoad (gameObject);
		// backward reference to this
		_instance = this;
		
		instance = new FaceParseConnectionFacade ();
		
		// Opens the friend gate; it closes while a request runs and reopens on failure or Logout.
		canLoadFriends = true;

		// parse setup
		parse = new ParseFlow ();

		// facebook setup
		facebook = new FacebookFlow ();
	}


	// facebook and parse jobs

	private void Login ()
	{
		if(facebook.canLogin)
		{
			Debug.Log("Connecting to Facebook...");
			// Handlers are removed before being added so each is registered once per call.
			facebook.OnLoginCompleted -= OnFacebookCompleted;
			facebook.OnLoginFailed -= HandleOnLoginFailed;
			facebook.OnLoginCompleted += OnFacebookCompleted;
			facebook.OnLoginFailed += HandleOnLoginFailed;
			facebook.Login ();
		}
		else
		{
			Debug.LogWarning("Can't Login to Facebook");
		}
			
	}
	
	/// <summary>
	/// Relays a Facebook failure to static listeners. It stays subscribed after success, because
	/// only OnFacebookCompleted unsubscribes itself.
	/// </summary>
	void HandleOnLoginFailed ()
	{
		OnFacebookLoginFailed();
	}
	
	/// <summary>
	/// Last step of Login. It unsubscribes itself so a later ParseFlow completion can't fire it
	/// without a new Login. It sets loggedIn before raising the event, so handlers already see the
	/// new state.
	/// </summary>
	private void OnParseCompleted ()
	{
		
		Debug.Log( "Parse Authenticated");
		
		parse.OnLoginCompleted -= OnParseCompleted;
		
		loggedIn = true;
		OnParseLoggedIn ();
	}

	/// <summary>
	/// Facebook is done, so control passes to Parse. Removing and then adding OnParseCompleted
	/// leaves exactly one subscription, even if Login runs twice.
	/// </summary>
	private void OnFacebookCompleted ()
	{
		Debug.Log("Facebook logged in");
		
		facebook.OnLoginCompleted -= OnFacebookCompleted;
		
		parse.OnLoginCompleted -= OnParseCompleted;
		parse.OnLoginCompleted += OnParseCompleted;
		
		parse.LogInOrCreateUser ();
	}

	/// <summary>
	/// Hands the results to response as a new list, or passes null when the task faulted, so
	/// callers must treat null as failure. The continuation is not posted through MainThread.Call
	/// here; GiftConnection's handler does that itself before raising events.
	/// </summary>
	private void ParseRequest<T> (ParseQuery<T> query, FaceParseResponseDelegate<T> response)
		where T : ParseObject
		{
			int queryCount;
			queryCount = parseQuery++;
			
			Debug.Log(string.Format ("Runing Parse Query({0})...[{1}]", queryCount, query.ToString ()));

			query.FindAsync().ContinueWith<T>(a => {

				if(a.IsCompleted)
				{
					if(a.IsFaulted)
					{
						Debug.LogWarning (string.Format ("... Parse Request Faulted: {1}", queryCount, a.Exception));
						response (null);
					}
					else
					{
						Debug.Log (string.Format ("Parse Request {0} succeeeded.", queryCount));
						response (new List<T> (a.Result));
					}
				}
				else
				{
					Debug.LogWarning(string.Format("Parse Request Exception: {1}.", queryCount, a.Exception));
					response (null);
				}
				// The continuation's value is never used; returning null only satisfies
				// ContinueWith<T>.
				return null;
			});	
		}

	// user and friends
	
	void GetFacebookFriends ()
	{
		
		// Guards against a second chain while one is running or after one has succeeded.
		if(!canLoadFriends)
		{
			Debug.Log("Friend request already made. There's no point in doing it again");
			return;
		}
		
		// Closed before the request goes out, so a call made during the round-trip is refused.
		canLoadFriends = false;

		// Asks only for id and first_name, the two fields StoreFacebookFriendList reads.
		var queryParam = new Dictionary<string, string> { {"fields", "id,first_name"} };
		const string fbQueryString = "me/friends";
		queryParam ["access_token"] = FB.AccessToken;

		FB.API(fbQueryString, HttpMethod.GET, StoreFacebookFriendList, queryParam);
	}

	/// <summary>
	/// Rebuilds FriendsProgress.facebookFriends from the Graph reply and passes every friend id on
	/// to GetParseFriends. For example, a data array with two entries gives two FriendData with
	/// highScore -1 and a list of two ids.
	/// </summary>
	private void StoreFacebookFriendList (FBResult result)
	{
		// Expects a body like {"data":[{"id":..,"first_name":..}, ...]}; a missing item field
		// throws here.
		var friendsAsDict = Json.Deserialize (result.Text) as IDictionary;
		// The casting below may fail at runtime. Make sure you understand the facebook friends list!
		List<object> friendsAsList = friendsAsDict != null ? friendsAsDict ["data"] as List<object> : null;
		// An unreadable body or a missing data array reopens the gate, so the player can try
		// again.
		if (friendsAsList == null)
		{
			Debug.LogWarning("Facebook friends request failed: " + result.Error);
			canLoadFriends = true;
			return;
		}
		FriendsProgress.facebookFriends.Clear ();

		Dictionary<string, object> friendDict;
		List<string> friendIDs = new List<string>();
		foreach (var dict in friendsAsList) {
			friendDict = dict as Dictionary<string, object>;
			var friend = new FriendData ();

			friend.firstName = friendDict ["first_name"].ToString ();
			friend.id = friendDict ["id"].ToString ();
			// -1 means no known score; GetFriendsProgress overwrites it for friends who have a
			// Progress record.
			friend.highScore = -1;
			
			friendIDs.Add(friendDict ["id"].ToString());

			// The list is cleared before each load, so friends are not duplicated.
			FriendsProgress.facebookFriends.Add (friend);

		}
		GetParseFriends(friendIDs);

	}
	
	/// <summary>
	/// Sends every friend id to the GetFriendsWithProgress cloud function and expects a list of
	/// Parse users back. Each element is cast to ParseUser, so any other element type throws inside
	/// the continuation.
	/// </summary>
	void GetParseFriends (List<string> friendIDs)
	{

		IDictionary<string, object> param = new Dictionary<string, object> ();
		param ["ids"] = friendIDs.ToArray ();
		
		ParseCloud.CallFunctionAsync<List<object>>("GetFriendsWithProgress", param)
			.ContinueWith(obj => 
			              {
								Debug.Log ("Got Parse Friends");
							  if (obj.IsCompleted && !obj.IsFaulted && !obj.IsCanceled) 
							 {
								List<ParseUser> users = new List<ParseUser> ();
								foreach(var elem in obj.Result)
								{
										ParseUser user = (ParseUser) elem;
										users.Add(user);
								}
								GetFriendsProgress(users);
							  }
							  else
							  {
								// On failure the gate reopens and OnFriendsLoaded is not raised,
								// so its listeners hear nothing.
								canLoadFriends = true;
								foreach(Exception exp in obj.Exception.InnerExceptions)
								  {
										Debug.LogWarning("Error message: \"" + exp.Message + "\"");										
								  }
							  }
     		});
		
	}
	
	/// <summary>
	/// Finds the Progress objects whose player is one of pUsers. Each one is matched to its Parse
	/// user, then by that user's fbid to a Facebook friend, and its progress, highscore and scores
	/// are copied onto that FriendData. The method always returns null; results arrive only through
	/// OnFriendsLoaded.
	/// </summary>
	ParseUser GetFriendsProgress(IEnumerable<ParseUser> pUsers)
	{
		//Cria a query -> progress
		IEnumerable<ParseUser> users = pUsers;
		var query = ParseObject.GetQuery ("Progress").WhereContainedIn("player", users);
		
		query.FindAsync().ContinueWith<ParseObject>(_arg =>
		{
										// Failure reopens the gate. Success leaves it closed, so
										// friends load once until Logout.
										if (_arg.IsFaulted || _arg.IsCanceled)
										{
											Debug.LogWarning("Progress query failed: " + _arg.Exception);
											canLoadFriends = true;
											return null;
										}
										//Cria uma lista de friends "RESULT"
										List<FriendData> filteredFriends = new List<FriendData> ();
										FriendsProgress.friendsPerLevel.Clear();
										foreach(var obj in _arg.Result)
										{
											// The query returns only rows whose player is in
											// users, so First finds a match.
											ParseUser user = users.Where(item=>item.ObjectId == obj.Get<ParseUser>("player").ObjectId).First();

											// The Parse user's fbid field links it to the Facebook
											// friend; a Progress row whose fbid matches no friend
											// is skipped.
											FriendData friend = FriendsProgress.facebookFriends.Where (item => item.id == user.Get<String>("fbid")).FirstOrDefault ();

											if(friend == null)
											{
												Debug.LogWarning("Friend is null");
												continue;
											}
											FriendsProgress.friendsCount++;
											Debug.Log("FriendsProgress.friendsCount = " + FriendsProgress.friendsCount + " :: obj.id = " + obj.ObjectId);

											friend.progress = obj.Get<int> ("progress");
											friend.highScore = obj.Get<int> ("highscore");
											friend.isRegistered = true;
											if(obj.ContainsKey("scores"))
											{

												List<int> _scoresArray = new List<int>(obj.Get<IList<int>>("scores"));
												friend.scores = _scoresArray;

											List<FriendData> friendsPerLevel;
												// Groups friends by progress. For example, two
												// friends at progress 3 end up in
												// friendsPerLevel[3]; the assignment below also
												// stores the new list made for the first friend at a
												// level.
												if(FriendsProgress.friendsPerLevel.ContainsKey(friend.progress))
												{
													friendsPerLevel = FriendsProgress.friendsPerLevel[friend.progress];
												}
												else
												{
													friendsPerLevel = new List<FriendData>();
												}

												friendsPerLevel.Add(friend);
												FriendsProgress.friendsPerLevel[friend.progress] = friendsPerLevel;

											}
											else
											{
												Debug.Log("Friend does not have a score.");
												// An empty list replaces the getter's default of 100
												// entries of -1.
												friend.scores = new List<int>(0);
											}

											filteredFriends.Add (friend);
										}
										// Set on the continuation's thread, before the event is
										// queued with MainThread.Call.
										friendsLoaded = true;
										MainThread.Call(() => OnFriendsLoaded (filteredFriends));
										// Each successful friend load also starts a gift download.
										GiftConnection.GetRemoteGifts();
					   						return null;
		                        });

	return null;
	}
	
	/// <summary>
	/// Logs out of both services and resets the flags, so Login and GetFriends can start over.
	/// FriendsProgress is left as it is until the next load clears it.
	/// </summary>
	private void Logout ()
	{
		facebook.Logout ();
		parse.Logout ();
		
		loggedIn = false;
		friendsLoaded = false;
		
		canLoadFriends = true;
		
		// FacebookFlow sets this again on the next successful profile request.
		PlayerProgressSync.FbId = string.Empty;
	}

	// friend progress
	
	public class FaceParseConnectionFacade
	{
		public FaceParseConnectionFacade ()
		{
			
		}
		
		public bool friendLoadCalled
		{
			// True from the moment a friend request starts until a failure or Logout reopens the
			// gate.
			get{ return !_instance.canLoadFriends;}
		}
		public bool loggedIn
		{
			get{return _instance.loggedIn;}
		}
		public bool friendsLoaded
		{
			get{return _instance.friendsLoaded;}
		}

		public void Login ()
		{
			_instance.Login ();
		}
		
		public void Logout ()
		{
			_instance.Logout ();
		}

		public void ParseRequest<T> (ParseQuery<T> query, FaceParseResponseDelegate<T> response) where T : ParseObject
		{
			_instance.ParseRequest(query, response);
		}
		
		public void GetFriends()
		{
			_instance.GetFacebookFriends();
		}

	}
}

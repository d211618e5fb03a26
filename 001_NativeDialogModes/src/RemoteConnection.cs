/*
 * Exposes a static facade that forwards login, friend loading and progress sync calls to
 * FaceParseConnection and PlayerProgressSync. The facade instance and the sync state are static,
 * so every caller shares them. Start on the first RemoteConnection initializes PlayerProgressSync
 * and sets the state to WAITING_DATA, and later instances skip this.
 */
using UnityEngine;
using Parse;

[RequireComponent( typeof ( ParseInitializeBehaviour ) )]
[RequireComponent( typeof ( FaceParseConnection ) )]
public class RemoteConnection : InsaneMonoBehaviour
{
	#region Enums
	public enum RemoteState { WAITING_DATA, DOWNLOADING_SAVE, UPLOADING, IDLE }
	#endregion
	
	#region Variables
	public static RemoteConnectionFacade _instance;
	private static RemoteState _state;
	#endregion
	#region Methods
	#region Getters
	public static RemoteConnectionFacade instance
	{
		// The facade is created on first access, whether or not a RemoteConnection component
		// exists.
		get{  return _instance ?? ( _instance = new RemoteConnectionFacade() ); }
	}
	
	/// <summary>
	/// Set once by Start and never reset in this class.
	/// </summary>
	public static bool _initialized { get; private set; }
	#endregion
	public sealed class RemoteConnectionFacade
	{
		// Getter references
		public bool initialized { get { return _initialized; } }
		public RemoteState state { get { return _state; } set { _state = value; } }
		
		public bool isConnected { get { return FaceParseConnection.instance.loggedIn; } }
		public bool loadedFriends { get { return FaceParseConnection.instance.friendsLoaded; } }
		public bool wasFriendListRequested { get { return FaceParseConnection.instance.friendLoadCalled; } }
		
		public void Login()
		{
			Debug.Log( "Login()" );
			FaceParseConnection.instance.Login();
		}
		public void Logout()
		{
			Debug.Log( "Logout()" );
			FaceParseConnection.instance.Logout();
			
			// Logout clears the stored id and friend count and resets the state, so a later login
			// can download again.
			PlayerProgressSync.FbId = string.Empty;
			
			state = RemoteState.WAITING_DATA;
			
			FriendsProgress.friendsCount = 0;
		}
		
		public void DownloadProgress ( bool autoMerge = false, bool pReloadSceneAfterMerge = false )
		{
			// Only one download starts until the state returns to WAITING_DATA, as Logout does;
			// while it is DOWNLOADING_SAVE, further calls do nothing.
			if ( state == RemoteState.WAITING_DATA )
			{
				Debug.Log( "DownloadProgress(" + autoMerge + ")" );
				
				PlayerProgressSync.Download( autoMerge, pReloadSceneAfterMerge );
				
				state = RemoteState.DOWNLOADING_SAVE;
			}
		}
		
		public void ProgressMerge ( bool pReloadMapScene = false )
		{
			Debug.Log( "ProgressMerge()" );
			PlayerProgressSync.Merge( pReloadMapScene );
		}
		public void ProgressSave()
		{
			Debug.Log( "ProgressSave()" );
			PlayerProgressSync.Save();
		}
		public void ProgressUpload()
		{
			Debug.Log( "ProgressUpload()" );
			PlayerProgressSync.Upload();
		}
		
		public void FriendsLoad()
		{
			Debug.Log( "FriendsLoad()" );
			FaceParseConnection.instance.GetFriends();
		}
	}
	
	#region MonoBehaviour
	void Start()
	{
		if ( !_initialized )
		{
			PlayerProgressSync.Init();
			
			_state = RemoteState.WAITING_DATA;
			
			_initialized = true;
		}
	}
	#endregion
	#endregion
}

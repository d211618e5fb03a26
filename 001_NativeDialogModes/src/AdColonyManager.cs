using UnityEngine;

/// <summary>
/// Singleton that wires AdColony rewarded-video callbacks, polls availability each frame, and mutes
/// game sound while an ad plays.
/// </summary>
public class AdColonyManager : MonoBehaviour 
{
	private string adColonyVersion;
	private string appId;
	private string v4vcId;
	
	private bool initialized = false;

	private static AdColonyManager _instance = null;
	public static AdColonyManager instance
	{
		get
		{
			if(_instance == null)
			{
				//if there isn't an instance yet, creates a new gameObject with the component
				GameObject newGo = new GameObject("AdColonyManager");
				// Only the lazy path attaches the component; nothing here marks the object to
				// survive scene loads.
				_instance = newGo.AddComponent("AdColonyManager") as AdColonyManager;
			}

			return _instance;
		}
	}//end of instance
	
	#region control vars
	
	private bool canPlayVideo;
	private bool didSoundChanged;
	
	#endregion
	
	#region Initialization
	
	public void Init()
	{
		Debug.Log("AdColonyManager :: Init");
		
		// Guards against registering callbacks and configuring the SDK twice when Init is called
		// again.
		if(!initialized)
		{
			initialized = true;
			
			// Register all the Callbacks
		    AdColony.OnVideoStarted  = OnVideoStarted;
			AdColony.OnVideoFinished = OnVideoFinished;
		    AdColony.OnV4VCResult    = OnV4VCResult;
			
			adColonyVersion = "1.1";
			appId = "YOUR_ADCOLONY_APP_ID";
			v4vcId = "YOUR_ADCOLONY_ZONE_ID";
			
			// The zone id passed here must match the one polled in Update and shown in PlayV4VC.
			AdColony.Configure(adColonyVersion, appId, new string[] {v4vcId});
		}
	}//end of Init
	
	#endregion
	
	public void Update()
	{
		// Polled every frame so CheckVideoAvailability answers from a cached flag instead of
		// querying the SDK.
		canPlayVideo = AdColony.IsV4VCAvailable(v4vcId);
	}//end of Update
	
	public bool CheckVideoAvailability()
	{
		return canPlayVideo;
	}//end of CheckVideoAvailability
		
	public void PlayV4VC()
	{
		//***CRITICAL: We strongly recommend muting audio before the ad plays to prevent audio overlap, 
		//			   and pausing/resuming the game instepad of OnVideoStarted() and 
		//			   OnVideoFinished(). Sound changes should be done out of OnV4VCResult callback
		//			   because the AdColony's callbacks happens in a thread without
		//			   Unity's main thread context.
		//			   If needed, check iForce2D.MainThread
		//***
		MuteSound();
		// Sound is muted first so the ad's audio never overlaps game music; ResumeSound in
		// OnV4VCResult undoes it.
		AdColony.ShowV4VC(false, v4vcId);
	}//end of PlayV4VC
	
	#region AdColony Callbacks
	
	private void OnVideoStarted()
	{
	}//end of OnVideoStarted
	
	private void OnVideoFinished(bool ad_was_shown)
	{
	}//end of OnVideoFinished
	
	private void OnV4VCResult(bool success, string name, int amount)
	{
		if(success)
		{
			// Grants exactly one item per successful view; the amount argument from the SDK is
			// ignored.
			PlayerPrefsManager.instance.SetAnjinho(PlayerPrefsManager.instance.GetAnjinhos()+1);
			
				//show popup
				PopUpWindow popupAnjinho = new PopUpWindow();
				popupAnjinho.CreateWindow(Glossary.Get("video4AnjinhoComplete"), 1, GUIEnums.TextAlign.CENTER);
				popupAnjinho.AddCloseButton();
			
			GA.API.Design.NewEvent("AdColony:Success");
		}
		else
		{
			Debug.LogWarning("V4VC FAILED!");
			GA.API.Design.NewEvent("AdColony:Fail");
		}
		
		// Runs on both success and failure so sound is always restored after an ad result.
		ResumeSound();
	}//end of OnV4VCResult
	
	#endregion
	
	#region Sound functions
	
	private void MuteSound()
	{	
		//check sound state
		bool soundOn = PlayerPrefsManager.instance.GetSoundState();
		if(soundOn)	//if sound is on
		{
			//mute sound
			didSoundChanged = true;
			PlayerPrefsManager.instance.SetSoundState(false);
			SoundManager.instance.soundsEnabled = false;
		}
		else
		{
			didSoundChanged = false;
		}
	}//end of MuteSound
	
	private void ResumeSound()
	{
		//if sound was off and we changed it to mute, resume
		if(didSoundChanged)
		{
			//resume sound		
			PlayerPrefsManager.instance.SetSoundState(true);
			SoundManager.instance.soundsEnabled = true;
			GameMusicController.instance.PlayGameMusic(0.2f);
		}
	}//end of ResumeSound
	
	#endregion
}

// Stand-in for the AdColony ads plug-in: no video is ever available unless a test sets
// AdColony.videoAvailableForTest; then ShowV4VC "plays" one at once and reports a reward of 1.
using UnityEngine;

public static class AdColony
{
	public delegate void VideoStartedDelegate();

	public delegate void VideoFinishedDelegate(bool ad_was_shown);

	public delegate void V4VCResultDelegate(bool success, string name, int amount);

	public static VideoStartedDelegate OnVideoStarted;

	public static VideoFinishedDelegate OnVideoFinished;

	public static V4VCResultDelegate OnV4VCResult;

	// Test hook: only a test sets this.
	public static bool videoAvailableForTest;

	public static void Configure(string version, string appId, string[] zoneIds)
	{
		Debug.Log("AdColony configured: " + appId + " [" + string.Join(",", zoneIds) + "]");
	}

	public static bool IsV4VCAvailable(string zoneId)
	{
		return videoAvailableForTest;
	}

	public static void ShowV4VC(bool popupResult, string zoneId)
	{
		if (!videoAvailableForTest)
		{
			Debug.Log("AdColony: no video available in zone " + zoneId);
			return;
		}
		Debug.Log("AdColony: video shown in zone " + zoneId);
		if (OnVideoStarted != null)
			OnVideoStarted();
		if (OnVideoFinished != null)
			OnVideoFinished(true);
		if (OnV4VCResult != null)
			OnV4VCResult(true, "reward", 1);
	}
}

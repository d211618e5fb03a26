/*
 * Runs named countdown cycles that survive scene loads and app pauses. GetTimer finds or creates
 * one component per key under a shared persistent container. Begin stores the cycle start time in
 * PlayerPrefs and, when a saved start exists, credits the cycles that passed while away. Update
 * then fires OnUpdateTick every frame, OnTick every half second and OnComplete each cycle, moving
 * the stored start forward. Stop deletes the saved key and destroys the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InsaneTimer : MonoBehaviour {
	private static GameObject timerContainer;
	private static List<InsaneTimer> timers;

	public System.Action OnTick = () => {};            // tick every half second
	public System.Action OnUpdateTick = () => {};    // tick every frame
	public System.Action<int> OnComplete = (a) => {};    // called when timer is complete, returns how many times cycle was completed

	public float totalTime;
	public float elapsedTime;
	public float remainingTime;

	private float oneSecond;

	public string key { get; private set;}

	private void Awake() {
		// Stays off, so Update does not run, until Begin enables it.
		enabled = false;
		DontDestroyOnLoad(gameObject);
	}

	public void Stop() {
		PlayerPrefsManager.instance.DeleteKey(FormatKey(key));
		totalTime = 0;
		elapsedTime = 0;
		remainingTime = 0;
		enabled = false;
		timers.Remove(this);
		Destroy(this.gameObject);
		Destroy(this);
	}

	public static void DestroyAllTimers() {
		if (timers != null) {
			for (int i= timers.Count-1; i>=0;i--) {
				timers[i].enabled = false;
				Destroy(timers[i].gameObject);
				Destroy(timers[i]);
			}
			timers.Clear();
		}
	}

	public static InsaneTimer GetTimer(string pKey) {
		if (timerContainer == null) {
			timerContainer = new GameObject("TimerContainer");
			DontDestroyOnLoad(timerContainer);
		}
		if (timers == null) {
			timers = new List<InsaneTimer>();
		}

		// Matches on key, which Begin sets from the GameObject name.
		InsaneTimer timer = timers.FirstOrDefault(item => item.key == pKey);

		if (timer == null) {
			GameObject go = new GameObject(pKey);
			go.transform.parent = timerContainer.transform;
			timer = go.AddComponent<InsaneTimer>();
			timers.Add (timer);
		}

		return timer;
	}

	public int Begin(int pTotalSeconds) {
		enabled = true;
		key = gameObject.name ;
		float leftOverTime = 0;
		int cycles = 0;

		// if there is a playerpref key, then we are recovering data
		if (PlayerPrefsManager.instance.HasKey(FormatKey(key))) {
			DateTime startTime = DateTimeUtils.DateFromString(PlayerPrefsManager.instance.GetString(FormatKey(key), string.Empty));
			int elapsed = (int)(DateTime.Now - startTime).TotalSeconds;

			// Example: a 60-second cycle and 150 seconds since the saved start give 30 seconds
			// left over and 2 cycles, and the saved start moves 120 seconds later.
			leftOverTime = (float)elapsed % (float)pTotalSeconds;
			cycles = Mathf.FloorToInt((float)elapsed / (float)pTotalSeconds);

			if (cycles > 0) {
				startTime = startTime.AddSeconds(cycles * pTotalSeconds);
				PlayerPrefsManager.instance.SetString(FormatKey(key), DateTimeUtils.StringFromDate(startTime));
			}
		} else {
			PlayerPrefsManager.instance.SetString(FormatKey(key), DateTimeUtils.StringFromDate(System.DateTime.Now));
		}

		elapsedTime = leftOverTime;
		totalTime = pTotalSeconds;
		remainingTime = totalTime - elapsedTime;
		// Starting at 1 makes the first Update fire OnTick at once.
		oneSecond = 1;

		if (cycles > 0) {
			OnComplete(cycles);
		}
		return cycles;
	}

	public static string FormatKey(string pKey) {
		return string.Format ("_benetimer_{0}", pKey);
	}
	
	void Update () {
		elapsedTime += Time.deltaTime;
		remainingTime = totalTime - elapsedTime;
		OnUpdateTick();

		oneSecond += Time.deltaTime;
		if (oneSecond >= 0.5f) {
			OnTick();
			oneSecond -= 0.5f;
		}

		if (remainingTime <= 0) {
			// Advancing the stored start by one cycle keeps it in step with the in-memory reset,
			// so a later Begin does not count this cycle again.
			DateTime startDate = DateTimeUtils.DateFromString(PlayerPrefsManager.instance.GetString(FormatKey(key), string.Empty));
			startDate = startDate.AddSeconds(totalTime);
			PlayerPrefsManager.instance.SetString(FormatKey(key), DateTimeUtils.StringFromDate(startDate));

			elapsedTime = 0;
			remainingTime = totalTime;
			OnComplete(1);
		}
	}

	void OnApplicationPause (bool paused) {
		if (!paused) {
			// Recomputes from the stored start, catching up cycles missed while paused.
			Begin((int)totalTime);
		}
	}
}

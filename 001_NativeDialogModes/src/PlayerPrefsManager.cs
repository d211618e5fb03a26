/*
 * Wraps Unity PlayerPrefs so most saved values are stored per account: each key is prefixed with
 * the activePlayer string, so changing activePlayer switches the whole save set. A lazily created
 * shared instance exposes typed getters and setters for coins, lives, power-up levels, scores,
 * stars, stash, gifts, keys and settings. Many setters also copy the new value into
 * PlayerProgressSync.localData, calling PlayerProgressSync.Init first when it is not yet
 * initialized.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class PlayerPrefsManager
{
	/*
	 * Development build checks
	 */
	public const bool isPremium = false;
	public const bool unlimitedLife = false;
	public const bool noWorldLock = false;
	public const bool hasAnjinho = true;

	private static PlayerPrefsManager _instance;
	public static PlayerPrefsManager instance {
		get {
			if(_instance == null)
				_instance = new PlayerPrefsManager();
			return _instance;
		}
	}

	//base propertie to get account controlling PlayerPrefs
	public string activePlayer
	{
		get{
			// This key is stored without a prefix. Its value is empty when unset, and then other
			// keys get no prefix: SetInt("coins", 10) writes "coins", while with activePlayer
			// "abc" it writes "abccoins".
			return PlayerPrefs.GetString("activePlayer", string.Empty);
		}
		set{
			PlayerPrefs.SetString("activePlayer", value);
		}
	}

	//base getter/setter for account controlling PlayerPrefs
	public void SetIntArray(string key, int[] value)
	{
		PlayerPrefsX.SetIntArray( string.Format("{0}{1}", activePlayer, key), value );
	}

	public void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt( string.Format("{0}{1}", activePlayer, key), value);
	}

	public void SetString(string key, string value)
	{
		PlayerPrefs.SetString( string.Format("{0}{1}", activePlayer, key), value);
	}
		
	public void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat( string.Format("{0}{1}", activePlayer, key), value);
	}

	public int GetInt(string key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt( string.Format("{0}{1}", activePlayer, key), defaultValue);
	}

	public int[] GetIntArray(string key, int defaultValue = 0, int defaultSize = 0)
	{
		return PlayerPrefsX.GetIntArray( string.Format("{0}{1}", activePlayer, key), defaultValue, defaultSize);
	}

	public bool[] GetBoolArray(string key, bool defaultValue = false, int defaultSize = 0)
	{
		return PlayerPrefsX.GetBoolArray( string.Format("{0}{1}", activePlayer, key), defaultValue, defaultSize);
	}

	public void SetBoolArray(string key, bool[] value)
	{
		PlayerPrefsX.SetBoolArray( string.Format("{0}{1}", activePlayer, key), value );
	}

	public string GetString(string key, string defaultValue = "")
	{
		return PlayerPrefs.GetString( string.Format("{0}{1}", activePlayer, key), defaultValue);
	}

	public float GetFloat(string key, float defaultValue = 0f)
	{
		return PlayerPrefs.GetFloat( string.Format("{0}{1}", activePlayer, key), defaultValue);
	}

	public bool HasKey(string key)
	{
		return PlayerPrefs.HasKey( string.Format("{0}{1}", activePlayer, key));
	}

	public void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey( string.Format("{0}{1}", activePlayer, key));
	}
	
	public bool requireUnlock {
		get; set;
	}

	public void SetStashVersion(int version)
	{
		SetInt("stashVersion", version);

		if (!PlayerProgressSync.initialized)
			PlayerProgressSync.Init();

		PlayerProgressSync.localData.stashVersion = version;
	}

	public int GetStashVersion()
	{
		return GetInt("stashVersion");
	}

	public void SetTotalCoins(int coins)
	{
		SetInt("coins", coins);
		
		if (!PlayerProgressSync.initialized)
			PlayerProgressSync.Init();
		
		PlayerProgressSync.localData.coins = coins;
	}

	public int GetTotalCoins()
	{
		return GetInt("coins");
	}

	public void SetTotalLives(int lives)
	{
		if (!PlayerProgressSync.initialized)
			PlayerProgressSync.Init();

		// Unlike the coins setter, this one does not mirror the count into localData; only the
		// local save changes.
		SetInt("lives", lives);
	}

	public int GetTotalLives()
	{
		// Defaults to 5 when nothing is stored and is clamped to the current cap. A stored 7 reads
		// as 5 without the LIFE_CAP_1 purchase and as 7 with it; a negative value reads as 0.
		return Mathf.Clamp(GetInt("lives", 5), 0, GetLifeCap());
	}

	public void SetUpgradeLevel(PowerUpsEnum powerUp, int level)
	{
		// Levels are capped at 6 before both the save and the mirror, so SetUpgradeLevel(x, 9)
		// stores 6. There is no lower bound.
		var _level = Mathf.Min(level, 6);

		SetInt(powerUp.ToString(), _level);

		if (!PlayerProgressSync.initialized)
			PlayerProgressSync.Init();

		PlayerProgressSync.localData.powerUpLevels[(int)powerUp] = _level;
	}

	public void SetUpgradeLevels(int[] levels)
	{
		if (levels.Length == 0)
			return;

		if (!PlayerProgressSync.initialized)
			PlayerProgressSync.Init();

		for (int iii=0; iii<levels.Length; iii++)
		{
			var _level = Mathf.Min(levels[iii], 6);
			
			// The array position doubles as the enum value, so levels[0] is saved under the name
			// of PowerUpsEnum value 0.
			SetInt( ((PowerUpsEnum)iii).ToString() , _level);
										 
			PlayerProgressSync.localData.powerUpLevels[iii] = _level;
		}
	}

	public int GetUpgradeLevel(PowerUpsEnum pUpgrade)
	{
		return GetInt(pUpgrade.ToString());
	}

	public int[] GetUpgradeLevels()
	{
		// Always reads six slots, casting 0 to 5 to PowerUpsEnum; a slot that was never written
		// reads as 0.
		int[] currentUpgrades = new int[6];

		for (int iii=0; iii<6; iii++)
			currentUpgrades[iii] = GetInt( ((PowerUpsEnum)iii).ToString() );

		return currentUpgrades;
	}

	public void SetProgress(int progress)
	{
		SetInt("_progress", progress);
	}

	public int GetProgress()
	{
		return GetInt("_progress", 0);
	}

	public void SetWorldProgress(int progress)
	{
		if (!PlayerProgressSync.initialized)
			PlayerProgressSync.Init();

		PlayerProgressSync.localData.worldProgress = progress;
		SetInt("_worldProgress", progress);
	}
	
	public int GetWorldProgress()
	{
		return GetInt("_worldProgress", 1);
	}

	public void SetLevelScore(int level, int score)
	{
		int previousScore = GetLevelScore(level);

		// Any positive score on a level at or past the current progress moves progress to level +
		// 1, even when the score is not a new best. Scoring 50 on level 3 with progress 2 sets
		// progress to 4.
		if (level + 1 > GetProgress() && score > 0)
		{
			SetProgress( level + 1 );
		}
			
		// Only an improvement is saved and mirrored; an equal or lower score leaves the stored
		// best in place.
		if (score > previousScore)
		{
			SetInt("Level" + level + "Score", score);
			
			if (!PlayerProgressSync.initialized)
				PlayerProgressSync.Init();
			
			PlayerProgressSync.localData.scores[level] = score;
		}
	}

	public int GetLevelScore(int level)
	{
		return GetInt("Level" + level + "Score", 0);
	}

	public int GetHighScore()
	{
		int total = 0;

		// Sums the best scores for levels 0 through progress - 1, re-reading GetProgress on each
		// loop test. With progress 3 it adds levels 0, 1 and 2.
		for (int i=0; i<GetProgress(); i++)
			total += GetLevelScore(i);

		return total;
	}

	public void SetLevelStars(int level, int stars)
	{
		var currentValue = GetLevelStars(level);
		
		if (stars > currentValue)
		{
			SetInt("Level" + level + "Stars", stars);
			
			if (!PlayerProgressSync.initialized)
				PlayerProgressSync.Init();
			
			PlayerProgressSync.localData.stars[level] = stars;
		}
	}

	public int GetLevelStars(int level)
	{
		return GetInt("Level" + level + "Stars", 0);
	}


	public void SetStash(int[] powerUpIndexes)
	{
		if (powerUpIndexes.Length == 0)
		{
			DeleteKey("PowerUps");
			PlayerProgressSync.localData.stash = new List<int>();
		}
		else
		{
			SetIntArray("PowerUps", powerUpIndexes);
		
			if (!PlayerProgressSync.initialized)
				PlayerProgressSync.Init();

			PlayerProgressSync.localData.stash = new List<int>(powerUpIndexes);
		}
	}

	public int[] GetStash()
	{
		return GetIntArray("PowerUps");
	}

	public int[] GetGifts()
	{
		return GetIntArray("Gifts");
	}

	public void SetGifts(int[] data)
	{
		// An empty array deletes the key instead of storing nothing. Unlike the stash, gifts are
		// not mirrored into localData.
		if (data.Length == 0)
		{
			DeleteKey("Gifts");
			return;
		}

		SetIntArray("Gifts", data);
	}

	public int GetAnjinhos()
	{
		return GetInt("Anjinho", 3);
	}
	
	public void SetAnjinho( int pAnjinhoCount)
	{
		Debug.Log( string.Format("Setting Anjinho Count to {0}", pAnjinhoCount) );
		SetInt("Anjinho", pAnjinhoCount );
	}

	public void SetSoundState(bool enabled)
	{
		SetInt("SoundEnabled", enabled ? 1 : 0);
	}

	public bool GetSoundState()
	{
		// Sound is on by default, and any stored value other than 1 reads as off.
		return GetInt("SoundEnabled", 1) == 1 ? true : false;
	}

	public enum RatingState
	{
		/// <summary>
		/// The state is saved as its integer value, so the member order fixes what each saved
		/// number means.
		/// </summary>
		NOT_RATED = 0,
		REMINDME,
		DONT_ASK,
		RATED
	}

	public void SetRatingState(RatingState state)
	{
		SetInt("Rating", (int)state);
	}

	public RatingState GetRatingState()
	{
		return (RatingState)GetInt("Rating", (int)RatingState.NOT_RATED);
	}

	public void SetReminderDate(string serializedDate)
	{
		SetString("RatingDate", serializedDate);
	}

	public string GetReminderDate()
	{
		return GetString("RatingDate", string.Empty);
	}

	public void SetGrabbedGifts(bool[] grabbedGifts)
	{
		// A null array is replaced by 19 false flags, the same default size that GetGrabbedGifts
		// uses.
		if (grabbedGifts == null)
			grabbedGifts = Enumerable.Repeat(false, 19).ToArray();

		SetBoolArray("GrabbedGifts", grabbedGifts);
		PlayerProgressSync.localData.grabbedGifts = new List<bool>(grabbedGifts);
	}

	public bool[] GetGrabbedGifts()
	{
		// When nothing is stored yet, 19 false flags are written through SetGrabbedGifts and then
		// returned, so the first read also creates the save entry.
		if (HasKey("GrabbedGifts"))
		{
			return GetBoolArray("GrabbedGifts", false, 19);
		}
		else
		{
			bool[] grabbedGifts = Enumerable.Repeat(false, 19).ToArray();
			SetGrabbedGifts(grabbedGifts);
			return grabbedGifts;
		}
	}

	public void SetLifeCap(int lifeCap)
	{
		SetInt("LifeCap", lifeCap);
	}

	public int GetLifeCap()
	{
		// The cap comes from the purchase check, not from the LifeCap value saved by SetLifeCap: 8
		// with LIFE_CAP_1 bought, otherwise 5.
		if (IAPManager.instance.VerifyProductPurchase(ProductsEnum.LIFE_CAP_1))
			return 8;

		return 5;
	}

	public bool ShowLifeCapAd()
	{
		// Returns true on every third call. The first call stores 1 and returns false, the next
		// stores 2, and the third sees 2, resets to 0 and returns true; later cycles repeat this
		// from 0.
		if (!HasKey("LifeCapAdCount"))
		{
			SetInt("LifeCapAdCount", 1);
			return false;
		}

		var adCount = GetInt("LifeCapAdCount");

		if (adCount >= 2)
		{
			SetInt("LifeCapAdCount", 0);
			return true;
		}
		else
		{
			SetInt("LifeCapAdCount", adCount + 1);
			return false;
		}
	}

	public void SetEarnedKeys(int numEarned)
	{
		SetInt("EarnedKeys", numEarned);
		PlayerProgressSync.localData.earnedKeys = numEarned;
	}

	public int GetEarnedKeys()
	{
		return GetInt("EarnedKeys", KeyController.initialKeys);
	}

	public void SetUsedKeys(int numUsed)
	{
		SetInt("UsedKeys", numUsed);
		PlayerProgressSync.localData.usedKeys = numUsed;
	}

	public int GetUsedKeys()
	{
		return GetInt("UsedKeys", 0);
	}

	public void EarnAnjinhoBonus()
	{
		// One Anjinho is granted only once the stored date has passed, and every call pushes that
		// date to three days ahead. Example: opening on day 1 stores day 4. Opening on day 2
		// grants nothing and moves the date to day 5, while opening on day 6 grants one and stores
		// day 9.
		if (HasKey("LastOpenedDate"))
		{
			if (DateTimeUtils.DateFromString(GetString("LastOpenedDate")).CompareTo(System.DateTime.Now) < 0)
			{
				SetAnjinho(GetAnjinhos() + 1);
			}
		}

		SetString("LastOpenedDate", DateTimeUtils.StringFromDate(System.DateTime.Now.AddDays(3)));	
	}


	public bool HasPlayerConnectedToFacebookBefore()
	{
		// Unlike most keys here, this flag is not prefixed with activePlayer, so every account on
		// the device shares it.
		return PlayerPrefs.HasKey("HasConnectedToFacebook");
	}

	public void RegisterFacebookConnection()
	{
		PlayerPrefs.SetInt("HasConnectedToFacebook", 1);
	}
}

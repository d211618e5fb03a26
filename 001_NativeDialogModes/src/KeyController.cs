/*
 * Tracks keys earned from friend-count tiers and spent by the player, both counted in
 * PlayerPrefsManager. UpdateKeyCount, which needs a logged-in FaceParseConnection, maps
 * FriendsProgress.friendsCount to a tier and sets earned keys to tier plus initialKeys. UseKey
 * spends one while earned exceeds used. Events announce recalculations and spends, and OnGUI draws
 * debug buttons.
 */
using System;
using UnityEngine;

public class KeyController {
    public static event Action OnKeyInformationUpdated = () => { };
    public static event Action OnKeyUsed = () => { };

    public static int initialKeys = 1;

    private static int keyTier
    {
        // Persisted index into requiredFriendsPerKey; 14 means every threshold is met.
        get { return PlayerPrefsManager.instance.GetInt("keyTier", 0); }
        set { PlayerPrefsManager.instance.SetInt("keyTier", value); }
    }
    public static bool updated { get; private set; }
    public static int[] requiredFriendsPerKey
    {
        // Fourteen thresholds, 3 to 42 in steps of 3; a new array is built on each access.
        get { return new int[] { 3, 6, 9, 12, 15, 18, 21, 24, 27, 30, 33, 36, 39, 42 }; }
    }

    public static bool CanUseKey()
    {
        return PlayerPrefsManager.instance.GetEarnedKeys() > PlayerPrefsManager.instance.GetUsedKeys();
    }

    public static int GetNextKeyRequirement()
    {
        // At the top tier no further requirement exists, so 0 is returned.
        if (keyTier == requiredFriendsPerKey.Length)
            return 0;

        return requiredFriendsPerKey[keyTier];
    }
    
    public static int GetFriendsNeededToNextKey()
    {
        if (keyTier == requiredFriendsPerKey.Length)
            return 0;

        // Example: tier 2 needs 9 friends; with 7 friends this returns 2.
        return GetNextKeyRequirement() - FriendsProgress.friendsCount;
    }

    public static bool UpdateKeyCount()
    {
        if (FaceParseConnection.instance.loggedIn)
        {
            int finalKeys = requiredFriendsPerKey.Length;
            bool tierFound = false;
            // The first threshold above the friend count gives the tier: 7 friends stop at index 2
            // (threshold 9), earning 2 + 1 = 3 keys; 42 or more finds none, giving tier 14 and 15
            // keys.
            for (int i = 0; i < requiredFriendsPerKey.Length; i++)
            {
                if (FriendsProgress.friendsCount < requiredFriendsPerKey[i])
                {
                    keyTier = finalKeys = i;
                    tierFound = true;
                    break;
                }
            }
            if (!tierFound)
                keyTier = finalKeys;

            PlayerPrefsManager.instance.SetEarnedKeys(finalKeys + initialKeys);
            updated = true;
            OnKeyInformationUpdated();
            return true;
        }

        Debug.LogWarning("Key Count not updated because FaceParse is not connected");
        return false;
    }

    public static bool UseKey()
    {
        if (CanUseKey())
        {
            PlayerPrefsManager.instance.SetUsedKeys(PlayerPrefsManager.instance.GetUsedKeys() + 1);
            OnKeyUsed();
            return true;
        }
        return false;
    }

    public static void OnGUI()
    {
        if (CanUseKey())
        {
            if (GUI.Button(new Rect(0, 0, 100, 40), "Use a Key"))
            {
                UseKey();
                Debug.Log(string.Format("Key used. Remaining Keys: {0}", GetAvailableKeyCount().ToString()));
            }
        }
        else
        {
            GUI.Button(new Rect(0, 0, 100, 40), "Can't use a Key");
        }

        if (GUI.Button(new Rect(0, 40, 100, 40), "Earn a Key"))
        {
            // Debug path: adds an earned key without touching keyTier or friend counts.
            PlayerPrefsManager.instance.SetEarnedKeys(PlayerPrefsManager.instance.GetEarnedKeys() + 1);
            Debug.Log(string.Format("Key earned. Remaining Keys: {0}\n This method bypasses any check.", GetAvailableKeyCount().ToString()));
        }

        if (GUI.Button(new Rect(0, 80, 100, 40), "Reset Keys"))
        {
            PlayerPrefsManager.instance.SetEarnedKeys(0);
            PlayerPrefsManager.instance.SetUsedKeys(0);
            Debug.Log(string.Format("Keys resetted. Remaining Keys: {0}\n This method bypasses any check.", GetAvailableKeyCount().ToString()));
        }
    }

    /// <summary>
    /// Earned minus used; the same comparison gates UseKey.
    /// </summary>
    public static int GetAvailableKeyCount()
    {
        return PlayerPrefsManager.instance.GetEarnedKeys() - PlayerPrefsManager.instance.GetUsedKeys();
    }
}

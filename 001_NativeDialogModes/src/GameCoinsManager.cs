/*
 * Lazily created singleton that keeps the coin total in PlayerPrefsManager rather than in memory,
 * reading it fresh on each call and raising OnCoinChanged after every successful write.
 */
using UnityEngine;

public class GameCoinsManager
{
    private static GameCoinsManager _instance;
    private int _totalCoins;

    public delegate void CoinChange();
    /// <summary>
    /// The empty default handler lets the event be raised with no subscribers.
    /// </summary>
    public static event CoinChange OnCoinChanged = delegate { };

    public static GameCoinsManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameCoinsManager();
            }
            
            return _instance;
        }
    }

    public int GetTotalCoins() {
        return PlayerPrefsManager.instance.GetTotalCoins();
    }
    
    public void AddCoins(int amount) {
        PlayerPrefsManager.instance.SetTotalCoins(GetTotalCoins() + amount);
        OnCoinChanged();
    }

    public void SetCoins(int amount) {
        PlayerPrefsManager.instance.SetTotalCoins( amount );
        OnCoinChanged();
    }

    /// <summary>
    /// Returns false without writing or raising the event when the stored total is below amount.
    /// </summary>
    public bool RemoveCoins(int amount) {
        _totalCoins = GetTotalCoins();
        if (_totalCoins >= amount) {
            PlayerPrefsManager.instance.SetTotalCoins( _totalCoins - amount );
            OnCoinChanged();
            return true;
        }
        return false;
    }
}

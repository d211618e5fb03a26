/*
 * Keeps the player's lives between zero and LIFE_CAP on a lazily created GameObject that survives
 * scene loads, saving every change to PlayerPrefsManager. A named timer regains lives: it is
 * started on Awake and after each loss, its completion adds lives through SetLife, and it is
 * stopped and dropped whenever lives reach the cap. Every change also reschedules or cancels a
 * local notification for when lives will be full and raises TickBounceEvent, which timer ticks
 * raise too.
 */
using UnityEngine;
using Holoville.HOTween;
using System;

public class GameLivesManager : MonoBehaviour
{
    private static GameObject persistentObject;
    private static GameLivesManager _instance;
    public static bool recreateTimer;

    public event Action TickBounceEvent = delegate { };
    /// <summary>
    /// Seconds to regain one life: 60 × 9 = 540.
    /// </summary>
    public static int REGAIN_LIFE_TIME = (60*9);
    public int totalLives;
    public InsaneTimer lifeTimer;

    public static GameLivesManager instance
    {
        get
        {
            if (_instance == null)
            {
                persistentObject = new GameObject("LivesManager");
                DontDestroyOnLoad(persistentObject);
                _instance = persistentObject.AddComponent<GameLivesManager>();
            }
            return _instance;
        }
    }

    public static int LIFE_CAP
    {
        get {
            return PlayerPrefsManager.instance.GetLifeCap();
        }
    }

    public void DestroyMe()
    {
        // Clearing _instance lets the next instance access build a fresh object.
        Destroy(_instance.gameObject);
        Destroy(_instance);

        _instance = null;
    }

    private void Awake()
    {
        totalLives = PlayerPrefsManager.instance.GetTotalLives();
        CreateCounter();
    }

    void CreateCounter()
    {
        Debug.Log("Create Counter");
        if(lifeTimer == null)
        {
            lifeTimer = InsaneTimer.GetTimer("LifeTimer");
            lifeTimer.OnTick += HandleOnTick;
            lifeTimer.OnComplete += HandleOnComplete;
        }

        lifeTimer.Begin(REGAIN_LIFE_TIME);

        // When lives are already full the timer just started is stopped and dropped, so
        // GetRemainingSeconds returns 0 and the notification is cancelled.
        if (totalLives >= LIFE_CAP && lifeTimer != null)
        {
            lifeTimer.Stop();
            lifeTimer = null;
        }
        RegisterLocalNotification();
    }

    void HandleOnComplete(int count)
    {
        AddLife(count);
    }

    void HandleOnTick()
    {
        TickBounceEvent();
    }

    public int GetRemainingSeconds()
    {
        if (lifeTimer != null)
        {
            return (int)lifeTimer.remainingTime;
        }
        return 0;
    }


    public bool RemoveLife(int amount)
    {
        // Losing more lives than are left is refused; a successful loss restarts the regain
        // countdown from the full period.
        if (totalLives - amount >= 0)
        {
            totalLives -= amount;
            SetLife(totalLives);
            if(lifeTimer == null)
            {
                CreateCounter();
            }
            else
            {
                lifeTimer.Begin(REGAIN_LIFE_TIME);
            }
            return true;
        }
        return false;
    }

    public void SetLife(int amount)
    {
        totalLives = Mathf.Clamp(amount, 0, LIFE_CAP);

        if (totalLives >= LIFE_CAP && lifeTimer != null)
        {
            lifeTimer.Stop();
            lifeTimer = null;
        }
        SaveLifeAmount();
        RegisterLocalNotification();
        TickBounceEvent();
    }

    public void AddLife(int amount)
    {
        SetLife(totalLives + amount);
    }

    public void ReplenishLives()
    {
        SetLife(LIFE_CAP);
    }

    void SaveLifeAmount()
    {
        PlayerPrefsManager.instance.SetTotalLives(totalLives);
    }

    void RegisterLocalNotification()
    {
        int timeUntilFullLives;
        if(lifeTimer == null)
        {
            timeUntilFullLives = 0;
        }
        else
        {
            // Remaining time on the current life plus a full period for each further missing life;
            // e.g. cap 5, 2 lives, 300 s left gives 300 + 2 × 540 = 1380 s.
            timeUntilFullLives = Mathf.RoundToInt(lifeTimer.remainingTime + Mathf.Clamp( LIFE_CAP - totalLives - 1, 0, 999 ) * REGAIN_LIFE_TIME);
        }

        if(timeUntilFullLives > 0)
        {
            NotificationManager.RegisterOrUpdateNotification("CascaoLifeRefil", Glossary.Get("notification_lifeRefil"), DateTime.Now.AddSeconds(timeUntilFullLives));
        }
        else
        {
            NotificationManager.CancelNotificationsById("CascaoLifeRefil");
        }
    }
}

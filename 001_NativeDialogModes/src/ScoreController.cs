/*
 * Accumulates the run's score as a float, adding points per second of unpaused play, a bonus rate
 * during a head start, and fixed amounts for coins and other pickups. canIncreaseScore gates all
 * gains; under the coin-collection objective it turns false once the score GUI shows three stars.
 * The score text is refreshed every sixth scoring frame and immediately after a coin. Scoring
 * starts paused until StartScore.
 */
using UnityEngine;

public class ScoreController : InsaneMonoBehaviour
{
    /// <summary>
    /// Fractional per-frame gains accumulate here; actualScore rounds them to the nearest integer.
    /// </summary>
    float _actualScore;
    public int actualScore
    {
        get
        {
            return Mathf.RoundToInt(_actualScore);
        }
    }
    
    public static ScoreController instance;
    ScoreGUI guiScore;
    bool paused;
    bool headstart;

    /// <summary>
    /// Doubles coin points while skating; other bonuses ignore it.
    /// </summary>
    int skateMultiplier = 1;

    public int levelMaxScore;

    int changeScoreCounter;
    int scoreCounterMax = 5;
    
    bool canIncreaseScore;

    public override void Awake()
    {
        base.Awake();
        instance = this;
        paused = true;
    }

    public void SetScoreGUI( ScoreGUI guiScore )
    {
        this.guiScore = guiScore;
    }

    public void StartScore()
    {
        paused = false;
    }

    public void StopScore()
    {
        paused = true;
    }

    public void ResumeScore()
    {
        paused = false;
    }

    public override void Update()
    {
        base.Update();
        if( !paused && canIncreaseScore)
        {
            // One second with head start adds 10 + 100 = 110 points.
            _actualScore += myDeltaTime * ScoreLibrary.PER_SECOND;
            if(headstart)
            {
                _actualScore += myDeltaTime * ScoreLibrary.HEAD_START_PER_SECOND;
            }
            if(guiScore != null && !paused)
            {
                changeScoreCounter++;
                // Refreshing when the counter passes 5 updates the text every sixth frame.
                if(changeScoreCounter > scoreCounterMax)
                {
                    guiScore.SetScoreText( actualScore );
                    changeScoreCounter = 0;       
                }
            }                    
        }
        // Computed after scoring, so a change takes effect next frame; it starts false, so the
        // first frame adds nothing.
        if(ObjectivesController.instance.objectiveType == ObjectiveEnum.COLLECT_COINS)
        {
            if(guiScore != null)
            {
                canIncreaseScore = guiScore.actualStars < 3;           
            }
        }
        else
        {
            canIncreaseScore = true;
        }
    }

    public void AddCoinScore(bool bigCoin)
    {       
        if(canIncreaseScore)
        {
            if(bigCoin)
            {
                _actualScore += ScoreLibrary.BIG_COIN * skateMultiplier;
            }
            else
            {
                _actualScore += ScoreLibrary.COIN * skateMultiplier;
            }
            // guiScore must be set through SetScoreGUI before any coin is collected. A skating big
            // coin gives 250 × 2 = 500.
            guiScore.SetScoreText( actualScore );
            changeScoreCounter = 0;
        }
    }
 
           
    public void AddZiplineScore()
    {
        if(canIncreaseScore)
            _actualScore += ScoreLibrary.ZIP_LINE;
    }

    public void AddFanScore()
    {
        if(canIncreaseScore)
            _actualScore += ScoreLibrary.FAN;
    }

    public void AddBreakableObjectScore()
    {
        if(canIncreaseScore)
            _actualScore += ScoreLibrary.BREAKABLE_OBJECT;
    }

    public void AddJumperScore()
    {
        if(canIncreaseScore)
            _actualScore += ScoreLibrary.JUMPER;
    }

    public void AddSkateHitScore()
    {
        if(canIncreaseScore)
            _actualScore += ScoreLibrary.SKATE_BREAK_OBJECT;
    }

    public void StartHeadstartScore()
    {
        headstart = true;
    }

    public void StopHeadstartScore()
    {
        headstart = false;
    }

    public void StartSkateScore()
    {
        skateMultiplier = 2;
    }

    public void StopSkateScore()
    {
        skateMultiplier = 1;
    }
}

/// <summary>
/// Point values: the two rates are per second, the rest are added once per event.
/// </summary>
public class ScoreLibrary
{
    public static int PER_SECOND = 10;
    public static int HEAD_START_PER_SECOND = 100;

    public static int ZIP_LINE = 500;
    public static int FAN = 250;
    public static int BREAKABLE_OBJECT = 600;
    public static int JUMPER = 700;

    public static int SKATE_BREAK_OBJECT = 50;

    public static int COIN = 50;
    public static int BIG_COIN = 250;

    public static int CHUNK_EDITOR = 20;
}

/*
 * Sets up the current level when the scene starts. Start initialises ChunkList, picks a level
 * object for levelNumber, passes its chunks to the instantiator and the chunk controller, and
 * records the level's maximum score. It then either goes straight to the objective screen with the
 * stashed power-ups, clearing the one-shot skipPowerUpScreen flag, or shows the power-up screen
 * first.
 */
using UnityEngine;

public class LevelManager : InsaneMonoBehaviour
{
    public static int levelNumber = 4;
    public static int levelCap = 100;
    /// <summary>
    /// Zero-based index for the one-based levelNumber, so level 1 is index 0.
    /// </summary>
    public static int levelIndex {get {  return levelNumber - 1;}}


    public static bool skipPowerUpScreen = false; 

    private ChunkInfo[] chunksInfo;

    private bool isLooped;

    private ObjectiveEnum objective;
    private int objectiveParamValue;

    public void Start()
    {
    	GUIAnimatedSprite.pauseAll = false;
		// Runs before loading because random levels fill their pools from ChunkList.
		ChunkList.Init();
        LoadLevelChunksInfo();
        
		ChunksInstantiator.instance.StartBuffer(chunksInfo);
        ChunksController.instance.SetLevelInfo(chunksInfo, isLooped);
        
        ScoreController.instance.levelMaxScore = CalculateLevelScore();
        
        if (skipPowerUpScreen)
        {
            PowerUpsController.instance.SetPowerUps(Stash.powerUps.items);
            GameMusicController.instance.StartGameMusic();
            GameController.instance.ShowObjectiveScreen(objective, objectiveParamValue);
            skipPowerUpScreen = false;
        }
        else
        {
            GameController.instance.ShowPowerUps(objective, objectiveParamValue);    
        }

    }

    private int CalculateLevelScore()
    {
        int levelScore = 0;
        for (int i = 0; i < chunksInfo.Length; ++i)
        {
            // For example, a chunk with 100 base points, 10 coins and 2 big coins adds 100 + 10 ×
            // COIN + 2 × BIG_COIN.
            levelScore += chunksInfo[i].pointsNoCoin + chunksInfo[i].coinsNumber * ScoreLibrary.COIN + chunksInfo[i].bigCoinsNumber * ScoreLibrary.BIG_COIN;
        }
        return levelScore;
    }

    private void LoadLevelChunksInfo()
    {
        BaseLevel level;

        // Levels 1 to 10 and 999 have their own classes; any other number uses a random level.
        switch (levelNumber)
        {
		case 1:
            level = new Level1();
            break;
        case 2:
            level = new Level2();
            break;
        case 3:
            level = new Level3();
            break;
        case 4:
            level = new Level4();
            break;
        case 5:
            level = new Level5();
            break;
        case 6:
            level = new Level6();
            break;
        case 7:
            level = new Level7();
            break;
        case 8:
            level = new Level8();
            break;
       case 9:
            level = new Level9();
            break;
        case 10:
            level = new Level10();
            break;
        case 999:
            level = new Level999();
            break;
        default:
            level = new BaseRandomLevel();
            break;
        }
        GA.SettingsGA.SetCustomArea ("Level " + levelNumber);
        chunksInfo = level.LoadChunkInfo(levelNumber);
        // Read after LoadChunkInfo because a random level sets its looping and objective inside
        // that call.
        isLooped = level.looped;
        objective = level.objectiveType;
        objectiveParamValue = level.objectiveValue;
        ObjectivesController.instance.SetObjectiveType(objective, objectiveParamValue);
    }
}

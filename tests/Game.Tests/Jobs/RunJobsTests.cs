using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Play;

// The run: a level played from the Game scene as the player builds it.
public class RunJobsTests
{
	#region Helpers
	// A returning player (past the first run) at the Menu; then the level the Map's button picks
	// (MapChunkGUI.ButtonLevelClick sets LevelManager.levelNumber and changes to the Game scene).
	static void StartLevel(int pLevel, Action pPrefs = null)
	{
		Play.Start(() =>
		{
			PlayerPrefs.SetInt("FirstTimeRunning", 1);
			UnityEngine.Random.InitState(pLevel);                                       // each level draws the same on every run
			if (pPrefs != null) pPrefs();
		});
		Assert.True(Play.Until(() => Application.loadedLevelName == "MenuScene"));
		LevelManager.levelNumber = pLevel;
		SceneChanger.instance.ChangeScene(Scenes.Game, true);
		Assert.True(Play.Until(() => Application.loadedLevelName == "GameScene"));
	}

	// The level straight to its objective screen, as the Menu's first run starts one (the
	// power-up screen before it is MapJobsTests'); the stash goes with it.
	static void RunLevel(int pLevel, Action pPrefs = null)
	{
		StartLevel(pLevel, () => { LevelManager.skipPowerUpScreen = true; if (pPrefs != null) pPrefs(); });
		CloseObjective();
	}

	static void CloseObjective()
	{
		Assert.True(Play.Until(() => Shows("button \"continue_esc_btn\""), 5));
		Play.Do("wait 1.5");
		Tap("continue_esc_btn");
		Assert.True(Play.Until(() => GameController.instance.gameStarted, 2));
	}

	static Transform Runner { get { return GameObject.FindGameObjectWithTag("Player").transform; } }

	static CascaoController Cascao { get { return Runner.GetComponent<CascaoController>(); } }

	// The active objects of the scene with that component.
	static IEnumerable<T> Active<T>() where T : Component
	{
		return EngineHost.AllObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null);
	}

	// Runs until pDone, jumping for each big coin that comes near (they float over the small ones).
	static bool RunCatchingBigCoins(Func<bool> pDone, float pSeconds)
	{
		return Play.Until(() =>
		{
			if (pDone()) return true;
			if (!Cascao.isJumping && Active<Coin>().Any(c => c.bigCoin && c.transform.position.x - Runner.position.x > 1.6f && c.transform.position.x - Runner.position.x < 2f))
				Play.Do("key Space");
			return false;
		}, pSeconds);
	}

	// The nearest such object ahead of the runner.
	static Transform Next<T>(Func<T, bool> pWhich) where T : Component
	{
		return Active<T>().Where(c => pWhich(c) && c.transform.position.x > Runner.position.x).OrderBy(c => c.transform.position.x).First().transform;
	}

	// Jumps and holds Space (the umbrella opens on the way down) until pDone or pSeconds pass.
	static void Float(float pSeconds, Func<bool> pDone)
	{
		EngineHost.SetKey(KeyCode.Space, true);
		EngineHost.Step();
		Play.Until(pDone, pSeconds);
		EngineHost.SetKey(KeyCode.Space, false);
		EngineHost.Step();
	}

	// Prefs of a player who bought these power-ups (a saved profile has a stashVersion).
	static Action Stashed(params PowerUpsEnum[] pPowerUps)
	{
		return () =>
		{
			PlayerPrefs.SetInt("stashVersion", 1);
			PlayerPrefsX.SetIntArray("PowerUps", pPowerUps.Select(p => (int)p).ToArray());
		};
	}

	static int Pref(string pKey) { return PlayerPrefsManager.instance.GetInt(pKey, -1); }
	#endregion

	#region Jobs
	[Fact]
	public void G17_FirstPlayShowsTheObjectiveThenTheRunStarts()
	{
		Play.Start();
		Assert.True(Play.Until(() => Shows("button \"play_btn_enus\""), 12));
		Play.Do("wait 1", "tap 512 90");
		Assert.True(Play.Until(() => Application.loadedLevelName == "GameScene"));
		Assert.Equal(1, LevelManager.levelNumber);
		Assert.True(Play.Until(() => Shows("\"RUN TO THE END OF THE STAGE\"")));
		Assert.True(Shows("sprite \"box_missao\""));
		Assert.False(GameController.instance.gameStarted);
		CloseObjective();
		Play.Do("wait 1");
		List<string> screen = Play.Screen();
		Assert.DoesNotContain(screen, l => l.Contains("box_missao"));
		Assert.Equal(2, screen.Count(l => l.Contains("GAME_CASCAO button") && l.Contains("w=512 h=768")));   // jump and dash halves
		foreach (string part in new[] { "button \"pause_btn\"", "sprite \"jump_btn\"", "sprite \"dash_btn\"", "button \"slot_powerup\"", "sprite \"star_off\"", "sprite \"objective_casca\"", "GAME_NUVENS sprite \"nuvem_chuva\"" })
			Assert.Contains(screen, l => l.Contains(part));
		Assert.Contains(screen, l => Regex.IsMatch(l, "FENNOTRO_24_GAME text \"000000\\d\\d\""));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void G19_TheRunnerRunsOnTheFloorJumpsFloatsAndDashes()
	{
		RunLevel(1);
		Play.Do("wait 1");
		Chunk first = ChunksController.instance.chunks[0];
		float x = first.transform.position.x;
		Play.Do("wait 1");
		Assert.Equal(x - GameController.instance.speed, first.transform.position.x, 1);   // the world moves by the speed
		Assert.Equal(-3f, Runner.position.y, 2);                                        // on the floor
		Play.Do("key Space", "wait 0.2");
		Assert.True(Cascao.isJumping && Runner.position.y > -2f);
		Assert.True(Play.Until(() => !Cascao.isJumping, 2));
		Assert.Equal(-3f, Runner.position.y, 2);
		Play.Do("hold Space 1.2");                                                      // hold: the umbrella opens
		Assert.True(Cascao.isJumping);
		Assert.True(Play.Until(() => !Cascao.isJumping, 3));
		Play.Do("key LeftShift");
		Assert.Equal(0.775f, ((BoxCollider)Runner.GetComponent<Collider>()).size.y, 3); // crouched
		Assert.True(Play.Until(() => ((BoxCollider)Runner.GetComponent<Collider>()).size.y == 1f, 2));
		Play.Do("tap 200 400", "wait 0.1");                                              // the left half jumps
		Assert.True(Cascao.isJumping);
		Assert.True(Play.Until(() => !Cascao.isJumping, 2));
		Play.Do("down 800 400");                                                        // the right half dashes
		Assert.Equal(0.775f, ((BoxCollider)Runner.GetComponent<Collider>()).size.y, 3);
		Play.Do("up");
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void G20_CoinsAndBigCoinsRaiseTheScoreAndLightTheStars()
	{
		RunLevel(1);
		Assert.True(Play.Until(() => CoinsController.instance.numberOfCoins > 0, 10));
		int score = ScoreController.instance.actualScore;
		Assert.True(score >= ScoreLibrary.COIN);
		Assert.True(Shows("sprite \"moeda_interface\""));
		// a big coin floats over the small ones: jump for it
		Coin big = Active<Coin>().Where(c => c.bigCoin && c.transform.position.x > Runner.position.x).OrderBy(c => c.transform.position.x).First();
		Assert.True(Play.Until(() => big.transform.position.x - Runner.position.x < 2f, 10));
		int coins = CoinsController.instance.numberOfCoins;
		Play.Do("key Space", "wait 1");
		Assert.True(CoinsController.instance.numberOfCoins >= coins + 5);
		Assert.True(Shows("FENNOTRO_KIDS_36_GAME text \"" + CoinsController.instance.numberOfCoins + "\""));
		Assert.True(Play.Until(() => Shows("sprite \"star_on\""), 20));
		Assert.True(ScoreController.instance.actualScore > ScoreController.instance.levelMaxScore / 4);
		int shown = int.Parse(Regex.Match(string.Join("\n", Play.Screen()), "FENNOTRO_24_GAME text \"(\\d{8})\"").Groups[1].Value);
		Assert.InRange(shown, ScoreController.instance.actualScore - 10, ScoreController.instance.actualScore);   // the bar's number follows the score
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void G22_CollectingTheCoinGoalWinsTheLevel()
	{
		RunLevel(4);
		Assert.Equal(ObjectiveEnum.COLLECT_COINS, ObjectivesController.instance.objectiveType);
		Assert.Equal(60, ObjectivesController.instance.objectiveValue);
		Assert.True(RunCatchingBigCoins(() => ObjectivesController.instance.gameEnded, 120));
		Assert.True(CoinsController.instance.numberOfCoins >= 60);
		Assert.True(Play.Until(() => Shows("\"YOU REACHED THE GOAL\""), 10));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void G23_AHitLetsTheRainCatchTheRunnerAndTheEndScreenFollows()
	{
		RunLevel(5);                                                                    // a spring to jump onto comes first
		Assert.Equal(4, Pref("lives"));                                                 // the life spent at the start
		Assert.True(Play.Until(() => Shows("button \"continue_continuar_btn\""), 10));   // hit; level 5 offers the continue
		Assert.True(Play.Until(() => Shows("animation \"chuva:chuva\""), 5));            // the countdown ran out: the rain comes
		Assert.True(Play.Until(() => Shows("animation \"casca:perdeu\""), 3));
		Assert.True(Play.Until(() => Shows("\"THE RAIN CAUGHT SMUDGE\""), 8));
		Assert.True(Shows("sprite \"box_holder_perdeu\"") && Shows("button \"btn_menu\""));
		Assert.False(Shows("button \"btn_next\""));
		Assert.Equal(4, Pref("lives"));
		Assert.Equal(-1, Pref("Level4Score"));
		Play.Do("wait 1");
		Tap("btn_recomecar");                                                     // Retry: the same level again
		Assert.True(Play.Until(() => Application.loadedLevelName == "LoadingScene", 2));
		Assert.True(Play.Until(() => Application.loadedLevelName == "GameScene", 5));
		Assert.Equal(5, LevelManager.levelNumber);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void G24_AnAnjinhoRevivesTheRunnerOnce()
	{
		RunLevel(5);
		Assert.True(Play.Until(() => Shows("button \"continue_continuar_btn\""), 10));
		Play.Do("wait 0.5");
		Assert.True(Shows("FENNOTRO_KIDS_36_GAME_LAYER2 text \"3\""));                 // Anjinhos held
		Tap("continue_continuar_btn");
		Assert.Equal(2, Pref("Anjinho"));
		Assert.True(Play.Until(() => !GameController.instance.gameEnded && GameController.instance.speed == 10f, 3));
		Assert.False(Shows("continue_box"));
		Assert.False(GameController.instance.canUseAnjinho);
		Assert.True(Play.Until(() => ObjectivesController.instance.gameEnded, 20));      // the next hit
		Assert.True(Play.Until(() => Shows("\"THE RAIN CAUGHT SMUDGE\""), 15));
		Assert.False(Shows("continue_box"));
		Assert.Equal(2, Pref("Anjinho"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void G26_AWinCreditsCoinsGivesTheLifeBackStoresTheBestAndNextGoesOn()
	{
		Play.Start();
		Assert.True(Play.Until(() => Shows("button \"play_btn_enus\""), 12));
		Play.Do("wait 1", "tap 512 90");
		CloseObjective();
		Assert.Equal(4, Pref("lives"));
		Assert.True(RunCatchingBigCoins(() => ObjectivesController.instance.gameEnded, 60));   // level 1 runs to the finish line
		int score = ScoreController.instance.actualScore, coins = CoinsController.instance.numberOfCoins, stars = ObjectivesController.instance.inGameGUI.score.numberOfStars;
		Assert.True(Play.Until(() => Shows("\"YOU REACHED THE GOAL\""), 10));
		Assert.True(Play.Until(() => Shows("text \"LEVEL 01\""), 5));
		Assert.True(stars > 0);
		Assert.True(Shows("FENNOTRO_24_GAME_LAYER2 text \"" + score + "\""));
		Assert.Equal(stars, Play.Screen().Count(l => l.Contains("sprite \"estrela\"")));
		Assert.Equal(coins, Pref("coins"));                                              // credited to the bank
		Assert.True(Play.Until(() => Shows(string.Format("\"{0:000000}\"", coins)), 6));  // and counted up on screen
		Assert.Equal(5, Pref("lives"));
		Assert.Equal(score, Pref("Level0Score"));
		Assert.Equal(stars, Pref("Level0Stars"));
		Assert.Equal(1, Pref("_progress"));
		Play.Do("wait 1");
		Tap("btn_next");
		Assert.True(Play.Until(() => Application.loadedLevelName == "MapScene", 5));
		Assert.Equal(2, LevelManager.levelNumber);
		Assert.Empty(EngineHost.Exceptions);
	}

	// G26: with no Anjinho left and a video on offer, the end screen offers one for watching it.
	[Fact]
	public void G26_WithNoAnjinhoTheEndScreenOffersOneForAVideo()
	{
		AdColony.videoAvailableForTest = true;
		try
		{
			RunLevel(1, () => PlayerPrefsManager.instance.SetAnjinho(0));
			Assert.True(RunCatchingBigCoins(() => ObjectivesController.instance.gameEnded, 60));
			Assert.True(Play.Until(() => Shows("button \"video_mais_anjinho_enus\""), 10));
			Play.Do("wait 1");
			Tap("video_mais_anjinho_enus");
			Play.Do("wait 1");
			Assert.Equal(1, Pref("Anjinho"));
		}
		finally
		{
			AdColony.videoAvailableForTest = false;
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void G25_PauseByButtonEscapeOrTheAppGoingAwayThenResumeSoundRestartAndMenu()
	{
		RunLevel(1);
		Play.Do("wait 1");
		Tap("pause_btn");
		Assert.True(GameController.instance.gamePaused);
		Play.Do("wait 1");
		Assert.True(Shows("\"LEVEL 01 \"") && Shows("sprite \"black_overlay\""));
		float x = ChunksController.instance.chunks[0].transform.position.x;
		Tap("paused_sound_on");                                                   // sound off: stored, icon swapped
		Assert.Equal(0, Pref("SoundEnabled"));
		Assert.False(SoundManager.instance.soundsEnabled);
		GUISheet sheet = GUIManager.instance.sheets[(int)GUISheetsEnum.INGAMEINTERFACE_LAYER2];
		Assert.Equal(sheet.GetTextureRect("paused_sound_off").uvRect, GUIManager.instance.guiButtons.First(b => b != null && b.normalState.name == "paused_sound_on").normalState.GetUV());
		Assert.Equal(x, ChunksController.instance.chunks[0].transform.position.x);       // the world stands still
		Tap("paused_resume");
		Assert.False(GameController.instance.gamePaused);
		Play.Do("wait 1");
		Assert.True(ChunksController.instance.chunks[0].transform.position.x < x - 5f);
		Assert.False(Shows("paused_resume"));
		Play.Do("key Escape");
		Assert.True(GameController.instance.gamePaused);
		Play.Do("wait 1", "key Escape", "wait 0.5");
		Assert.False(GameController.instance.gamePaused);
		Play.Do("tap 200 400", "wait 0.1");                                             // touch is back: the left half jumps
		Assert.True(Cascao.isJumping);
		Tap("pause_btn");                                                               // and the pause button pauses
		Assert.True(GameController.instance.gamePaused);
		Play.Do("wait 1");
		Tap("paused_resume");
		Play.Do("background", "wait 1");                                                // the app goes away and comes back
		Assert.True(GameController.instance.gamePaused && Shows("button \"paused_retry\""));
		Tap("paused_retry");
		Assert.True(Play.Until(() => Application.loadedLevelName == "LoadingScene", 2));
		Assert.True(Play.Until(() => Application.loadedLevelName == "GameScene", 5));
		Assert.True(Play.Until(() => Shows("button \"jogar_btn_eng\""), 5));
		Play.Do("wait 2");
		Tap("jogar_btn_eng");
		Play.Do("background");                                                          // on the objective screen: no pause
		CloseObjective();
		Play.Do("key Escape", "wait 1");
		Tap("paused_menu");
		Assert.True(Play.Until(() => Application.loadedLevelName == "MapScene", 5));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void G18_LevelsBuildTheirChunksAndBackgroundAndRecycleThePool()
	{
		RunLevel(13);                                                                   // random, (13-10)%3 == 0: coins, looped
		Assert.Equal(ObjectiveEnum.COLLECT_COINS, ObjectivesController.instance.objectiveType);
		Assert.Equal("Cidade", BackgroundController.backgroundType);
		Assert.True(Shows("CENARIO_LAYER3 sprite \"capim_cidade\"") || Play.Screen().Any(l => l.Contains("_cidade")));
		Assert.Equal(9, (int)ChunksController.instance.chunkCount);
		Assert.Equal(9, ChunksInstantiator.buffer.Count);                               // one pooled chunk per name
		Chunk[] shown = ChunksController.instance.chunks.ToArray();
		Assert.Equal(3, shown.Length);
		Assert.All(shown, c => Assert.Same(ChunksInstantiator.buffer[c.info.chunkName], c));
		Play.Do("key K");                                                               // the game's debug key: obstacles pass harmlessly
		Assert.True(Play.Until(() => !shown[0].gameObject.activeSelf, 30));              // passed: handed back to the pool
		Assert.Equal(1000f, shown[0].transform.position.x);
		Assert.Same(shown[1], ChunksController.instance.chunks[0]);
		Chunk first = shown[0];
		Assert.True(Play.Until(() => first.gameObject.activeSelf, 120));   // the loop brings it back
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void G21_StashedPowerUpsActAndLeaveTheStash()
	{
		RunLevel(12, Stashed(PowerUpsEnum.Magnet, PowerUpsEnum.Skate, PowerUpsEnum.BulletTime));
		Assert.True(CoinsController.instance.magnetEnabled);                            // Magnet acts at once
		Assert.Equal(new[] { (int)PowerUpsEnum.Skate, (int)PowerUpsEnum.BulletTime }, PlayerPrefsManager.instance.GetStash());
		Play.Do("wait 1");
		Assert.True(Shows("button \"slot_imortalidade\"") && Shows("button \"slot_bulletime\"") && Shows("button \"slot_magnetismo\""));
		Play.Do("key W");                                                               // slot 2: Skate
		Assert.True(Cascao.usingSkate);
		Assert.Equal(new[] { (int)PowerUpsEnum.BulletTime }, PlayerPrefsManager.instance.GetStash());
		Tap("slot_bulletime");                                                    // slot 3: BulletTime stops the skate
		Assert.False(Cascao.usingSkate);
		Assert.True(ChunksController.instance.myTimeScale < 1f);
		Assert.Empty(PlayerPrefsManager.instance.GetStash());

		RunLevel(12, Stashed(PowerUpsEnum.Headstart));
		Assert.True(CascaoController.doingHeadStart);                                   // Headstart acts at once too
		Assert.Equal(GameController.instance.headStartSpeed, GameController.instance.speed);
		Assert.Empty(PlayerPrefsManager.instance.GetStash());
		Assert.True(Play.Until(() => !CascaoController.doingHeadStart, 20));              // then back to the start speed
		Assert.Equal(GameController.instance.startSpeed, GameController.instance.speed);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void G27_TutorialTriggersShowTheHandAndThePauseWaitsForTheAction()
	{
		RunLevel(1);                                                                    // level 1's chunks hold the hands
		Assert.True(Play.Until(() => Shows("sprite \"mao_game\""), 20));                  // the hand shows how to jump
		RunLevel(2);                                                                    // level 2's hold the pauses
		Assert.True(Play.Until(() => CascaoController.tutorialPaused, 20));               // it waits for a jump
		Chunk last = ChunksController.instance.chunks.Last();
		float x = last.transform.position.x;
		Play.Do("down 800 400", "up", "wait 1");                                         // not the action it waits for: a dash
		Assert.True(CascaoController.tutorialPaused);
		Assert.Equal(x, last.transform.position.x);
		Play.Do("tap 200 400");                                                         // the jump lifts it
		Assert.True(Cascao.isJumping && !CascaoController.tutorialPaused);
		Assert.True(Play.Until(() => CascaoController.tutorialPaused, 1));                // in the air: it waits for the umbrella
		Assert.True(Play.Until(() => ShowsText(Glossary.Get("tutorial_hover")), 1));
		Tap("black_overlay");                                                           // the message closes
		Play.Do("down 200 400", "wait 0.3", "up");                                      // held: the umbrella opens and lifts it
		Assert.False(CascaoController.tutorialPaused);
		Assert.True(Play.Until(() => CascaoController.tutorialPaused, 20));               // then it waits for a dash
		Assert.True(Play.Until(() => ShowsText(Glossary.Get("tutorial_dash")), 1));
		Tap("black_overlay");
		Play.Do("down 800 400", "up");                                                  // the dash lifts it
		Assert.False(CascaoController.tutorialPaused);
		Assert.True(last.transform.position.x < x);
		Assert.Empty(EngineHost.Exceptions);
	}
	#endregion

	#region Rules
	// A placeholder chunk holds the one object its name names; each fires its trigger.
	[Fact]
	public void TheObjectsPlaceholderChunksHoldFireTheirTriggers()
	{
		RunLevel(7);                                                                    // a spring, a zipline, then a platform
		Transform spring = Next<Obstacle>(o => o.CompareTag("Jumper"));
		Assert.True(Play.Until(() => spring.position.x - Runner.position.x < 19.7f, 10));
		Float(2.5f, () => Runner.position.y > 4f);                                      // float down onto it: launched
		Assert.True(Runner.position.y > 4f);
		Transform zip = Next<Zipline>(z => true);
		Assert.True(Play.Until(() => !Cascao.isJumping && zip.position.x - 3f - Runner.position.x < 1f, 10));
		Play.Do("key Space");
		Assert.True(Play.Until(() => CascaoController.zipping, 1));                      // rides it, faster and faster
		Play.Do("wait 0.3");
		Assert.True(GameController.instance.speed > 11f && Runner.position.y > -1f);
		Assert.True(Play.Until(() => !CascaoController.zipping, 3));
		Assert.Equal(10f, GameController.instance.speed);
		Transform platform = Next<Obstacle>(o => o.isPlatform);
		Assert.True(Play.Until(() => !Cascao.isJumping && platform.position.x - Runner.position.x < 14.4f, 10));
		Float(2f, () => !Cascao.isJumping);                                             // float down onto it and walk on it
		Assert.Equal(platform.position.y + 0.25f + 0.5f, Runner.position.y, 2);
		Assert.True(Play.Until(() => Runner.position.y < -2.9f && !Cascao.isJumping, 3));  // off its end, back on the floor
		Assert.False(ObjectivesController.instance.gameEnded);

		RunLevel(10);                                                                   // a fan first
		Transform fan = Next<Fan>(f => true);
		Assert.True(Play.Until(() => fan.position.x - Runner.position.x < 14.5f, 10));
		float low = 10f;
		Float(2f, () => { low = Mathf.Min(low, Runner.position.y); return Runner.position.y > low + 0.5f; });   // it lifts the umbrella
		Assert.True(Runner.position.y > low + 0.5f);
		GUISheet wind = GUIManager.instance.sheets[(int)GUISheetsEnum.GAME_VENTO];
		Assert.True(wind.guiAnimatedSpritesLength > 0);
		Assert.True(Play.Until(() => !fan.gameObject.activeSelf, 10));                  // its chunk passed: the wind goes with it
		Assert.Equal(0, wind.guiAnimatedSpritesLength + wind.guiSpritesLength);

		RunLevel(8);                                                                    // a vase in the second chunk
		Transform vase = Next<Obstacle>(o => o.CompareTag("BreakableObstacle"));
		int score = ScoreController.instance.actualScore;
		Assert.True(Play.Until(() => vase.position.x - Runner.position.x < 2.5f, 20));
		Play.Do("key LeftShift", "wait 0.5");                                           // the dash breaks it
		Assert.False(vase.GetComponent<Collider>().enabled);
		Assert.True(ScoreController.instance.actualScore >= score + ScoreLibrary.BREAKABLE_OBJECT);
		Assert.False(ObjectivesController.instance.gameEnded);

		RunLevel(7);                                                                    // left while riding the zipline
		spring = Next<Obstacle>(o => o.CompareTag("Jumper"));
		Assert.True(Play.Until(() => spring.position.x - Runner.position.x < 19.7f, 10));
		Float(2.5f, () => Runner.position.y > 4f);
		zip = Next<Zipline>(z => true);
		Assert.True(Play.Until(() => !Cascao.isJumping && zip.position.x - 3f - Runner.position.x < 1f, 10));
		Play.Do("key Space");
		Assert.True(Play.Until(() => CascaoController.zipping, 1));
		Play.Do("key Escape", "wait 1");
		Tap("paused_retry");
		Assert.True(Play.Until(() => Shows("button \"jogar_btn_eng\""), 10));
		Play.Do("wait 2");
		Tap("jogar_btn_eng");
		CloseObjective();
		Play.Do("key Space", "wait 0.1");                                               // the next run jumps
		Assert.True(Cascao.isJumping);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RandomLevelsDrawTheirChunksObjectiveAndCoinGoalByLevel()
	{
		ChunkList.Init();
		UnityEngine.Random.InitState(0);
		Dictionary<string, ChunkListItemInfo> all = ChunkList.Easy.Concat(ChunkList.Medium).Concat(ChunkList.Hard).ToDictionary(c => c.id);
		int[] tier11 = new int[3], tier50 = new int[3], tier100 = new int[3];
		for (int level = 11; level <= 100; level++)
		{
			for (int draw = 0; draw < 10; draw++)
			{
				BaseRandomLevel random = new BaseRandomLevel();
				ChunkInfo[] chunks = random.LoadChunkInfo(level);
				int offset = level <= 50 ? level - 10 : level - 50;
				Assert.Equal(offset % 4 == 0 ? (level <= 50 ? 16 : 19) : (level <= 50 ? 9 : 12), chunks.Length);
				Assert.Equal(chunks.Length, chunks.Select(c => c.chunkName).Distinct().Count());   // one pooled chunk per name
				ObjectiveEnum objective = offset % 3 == 1 ? ObjectiveEnum.TIME : offset % 3 == 2 ? ObjectiveEnum.FINISH_LINE : ObjectiveEnum.COLLECT_COINS;
				Assert.Equal(objective, random.objectiveType);
				Assert.Equal(objective == ObjectiveEnum.COLLECT_COINS, random.looped);
				foreach (ChunkInfo c in chunks)
				{
					ChunkListItemInfo item = all[c.chunkName];
					Assert.InRange(c.chunkDistance, 300, 800);
					Assert.Equal(item.pointsNoCoin, c.pointsNoCoin);
					if (objective == ObjectiveEnum.COLLECT_COINS)
						Assert.True(c.coinsNumber == item.maxCoins && c.bigCoinsNumber == item.maxBigCoins);
					else
						Assert.True(c.coinsNumber >= Mathf.RoundToInt(item.maxCoins * 0.2f) && c.coinsNumber <= item.maxCoins && c.bigCoinsNumber <= item.maxBigCoins);
				}
				if (objective == ObjectiveEnum.TIME) Assert.Equal(level <= 50 ? 15 : 20, random.objectiveValue);
				if (objective == ObjectiveEnum.COLLECT_COINS)                                  // 70% of the coins placed, a big one counting 5
					Assert.Equal(Mathf.RoundToInt(chunks.Sum(c => c.coinsNumber + 5 * c.bigCoinsNumber) * 0.7f), random.objectiveValue);
				int[] tiers = level == 11 ? tier11 : level == 50 ? tier50 : level == 100 ? tier100 : null;
				if (tiers != null)
					foreach (ChunkInfo c in chunks)
						tiers[ChunkList.Easy.Any(e => e.id == c.chunkName) ? 0 : ChunkList.Medium.Any(e => e.id == c.chunkName) ? 1 : 2]++;
			}
		}
		for (int seed = 0; seed < 300; seed++)                                          // every draw builds: the longer levels too
		{
			UnityEngine.Random.InitState(seed);
			for (int level = 14; level <= 98; level += 4) Assert.NotEmpty(new BaseRandomLevel().LoadChunkInfo(level));
		}
		Assert.True(tier11[0] > tier11[1] + tier11[2]);                                 // level 11 draws mostly easy chunks (78%)
		Assert.True(tier50[2] > tier50[0] + tier50[1]);                                 // level 50: mostly hard (70%)
		Assert.Equal(0, tier100[0]);                                                    // level 100: no easy ones, mostly hard (85%)
		Assert.True(tier100[2] > tier100[1]);
	}

	[Fact]
	public void TheScoreBarLightsAStarAtEachQuarterAndTheBestScoreIsKept()
	{
		RunLevel(1);
		Level1 level = new Level1();
		Assert.Equal(level.chunkList.Sum(c => c.pointsNoCoin + c.maxCoins * ScoreLibrary.COIN + c.maxBigCoins * ScoreLibrary.BIG_COIN), ScoreController.instance.levelMaxScore);
		ScoreGUI bar = ObjectivesController.instance.inGameGUI.score;
		Play.Do("wait 1");                                                              // the bar has slid in
		int max = ScoreController.instance.levelMaxScore;
		bar.SetScoreText(max / 4);
		Assert.Equal(0, bar.numberOfStars);                                             // not past a quarter yet
		bar.SetScoreText(max);
		Assert.Equal(1, bar.numberOfStars);                                             // one star per update
		bar.SetScoreText(max);
		bar.SetScoreText(max);
		Assert.Equal(3, bar.numberOfStars);
		Play.Do("wait 0.1");
		Assert.Equal(3, Play.Screen().Count(l => l.Contains("sprite \"star_on\"")));

		PlayerPrefsManager.instance.SetLevelScore(6, 500);                              // the End screen's store: only a better one
		PlayerPrefsManager.instance.SetLevelStars(6, 2);
		PlayerPrefsManager.instance.SetLevelScore(6, 300);
		PlayerPrefsManager.instance.SetLevelStars(6, 1);
		Assert.Equal(500, Pref("Level6Score"));
		Assert.Equal(2, Pref("Level6Stars"));
		Assert.Equal(7, Pref("_progress"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TimeRunsOutToALossAClockAddsTimeAndTheFinishLineWins()
	{
		RunLevel(8);
		Assert.Equal(ObjectiveEnum.TIME, ObjectivesController.instance.objectiveType);
		Assert.Equal("Parque", BackgroundController.backgroundType);
		Play.Do("key K");                                                               // the game's debug key: no hits
		Collider clock = Next<Clock>(c => true).GetComponent<Collider>();               // each chunk holds one, shown in timed runs
		float bonus = Mathf.Round(ChunksController.instance.levelLength / GameController.instance.startSpeed / ChunksController.instance.chunkCount);
		float before = TimeObjective.instance.currentTime, added = 0f;
		Assert.True(Play.Until(() => { float t = TimeObjective.instance.currentTime; added = t - before; before = t; return added > 0f; }, 20));
		Assert.True(bonus > 0f);
		Assert.Equal(bonus, added, 1);
		Assert.False(clock.enabled);                                                    // taken
		foreach (Chunk chunk in ChunksInstantiator.buffer.Values) chunk.baseClocks[0].gameObject.tag = "Untagged";   // the others missed
		Assert.True(Play.Until(() => ObjectivesController.instance.gameEnded, 40));
		Assert.True(TimeObjective.instance.currentTime <= 0f);
		Assert.False(GameController.instance.canUseAnjinho);                             // no continue after the time is out
		Assert.True(Play.Until(() => Shows("\"THE RAIN CAUGHT SMUDGE\""), 10));
		Assert.False(Shows("continue_box"));

		RunLevel(6);                                                                    // a finish-line level
		Play.Do("key K");
		Assert.Equal("Campo", BackgroundController.backgroundType);
		Assert.True(Play.Until(() => Shows("sprite \"bandeira_chegada\""), 60));         // the last chunk has passed
		Assert.False(ObjectivesController.instance.gameEnded);
		Assert.True(Play.Until(() => ObjectivesController.instance.gameEnded, 10));       // crossed
		Assert.True(Play.Until(() => Shows("\"YOU REACHED THE GOAL\""), 10));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheContinueIsOfferedPastLevel4OnlyAndAnUnpaidAnjinhoRevivesNobody()
	{
		RunLevel(4);
		Assert.False(GameController.instance.canUseAnjinho);
		RunLevel(5);
		Assert.True(GameController.instance.canUseAnjinho);

		RunLevel(5, () => PlayerPrefs.SetInt("Anjinho", 0));
		Assert.True(Play.Until(() => Shows("button \"continue_continuar_btn\""), 10));
		Play.Do("wait 0.5");
		Assert.True(Shows("FENNOTRO_KIDS_36_GAME_LAYER2 text \"0\""));
		Tap("continue_continuar_btn");                                            // buy one: unpaid
		Assert.True(Play.Until(() => Shows("\"THE RAIN CAUGHT SMUDGE\""), 15));
		Assert.Equal(0, Pref("Anjinho"));

		RunLevel(5, () => PlayerPrefs.SetInt("Anjinho", 0));
		Assert.True(Play.Until(() => Shows("button \"continue_continuar_btn\""), 10));
		Play.Do("wait 0.5");
		GoogleIAB.PayForTest(Sku(ProductsEnum.ANJINHO));
		Tap("continue_continuar_btn");                                            // bought: three, one spent at once
		Assert.Equal(2, Pref("Anjinho"));
		Assert.True(Play.Until(() => !GameController.instance.gameEnded && GameController.instance.speed == 10f, 3));
		Assert.Empty(EngineHost.Exceptions);
	}
	#endregion
}

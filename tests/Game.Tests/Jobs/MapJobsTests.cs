using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

// The map and its screens: map, gifts, unlock world, keys, shops, lives, upgrades, power-up
// screen, rating prompt; played from the Menu's Play button on a data folder with a run behind it.
public class MapJobsTests
{
	static PlayerPrefsManager Prefs { get { return PlayerPrefsManager.instance; } }

	// A data folder with a run behind it (FirstTimeRunning, a saved profile: stashVersion), pPrefs on
	// top; Menu Play -> Map.
	static void ToMap(Action pPrefs = null)
	{
		Play.Start(() =>
		{
			PlayerPrefs.SetInt("FirstTimeRunning", 1);
			PlayerPrefsManager.instance.SetInt("stashVersion", 1);
			if (pPrefs != null) pPrefs();
		});
		Assert.True(Play.Until(() => Shows("play_btn_enus"), 40f));
		Play.Do("wait 1");
		Tap("play_btn_enus");
		Assert.True(Play.Until(() => Application.loadedLevelName == "MapScene" && Shows("total_keys"), 30f));
		Play.Do("wait 1");
	}

	// Taps the pIndex-th element called pName counted from the left.
	static void TapFromLeft(string pName, int pIndex)
	{
		var lines = Play.Screen().Where(l => l.Contains("\"" + pName + "\"")).ToList();
		string line = lines.OrderBy(l => Field(l, "x")).ElementAt(pIndex);
		Tap(pName, lines.IndexOf(line));
	}

	static string Ago(double pSeconds)
	{
		return DateTimeUtils.StringFromDate(DateTime.Now.AddSeconds(-pSeconds));
	}

	// G7: stars on completed levels, a locked level stays put, the sections scroll, Escape -> Menu,
	// Play again -> Map, a playable level -> Game at that level.
	[Fact]
	public void G7_MapShowsStarsScrollsAndPlaysAReachedLevel()
	{
		ToMap(() =>
		{
			Prefs.SetProgress(3);
			Prefs.SetInt("Level0Stars", 2);
			Prefs.SetInt("Level1Stars", 3);
		});
		Assert.Equal(5, Count("stage_star_on"));
		Assert.Equal(4, Count("stage_star_off"));

		Tap("stage_spot", 5);
		Play.Do("wait 2");
		Assert.Equal("MapScene", Application.loadedLevelName);

		float gateX = Rect(Play.Screen().First(l => l.Contains("\"stage_locked\""))).x;
		Play.Do("down 650 400", "down 450 400", "down 250 400", "down 50 400", "up", "wait 1");
		Assert.True(Rect(Play.Screen().First(l => l.Contains("\"stage_locked\""))).x < gateX - 300);

		Play.Do("key Escape");
		Assert.True(Play.Until(() => Application.loadedLevelName == "MenuScene" && Shows("play_btn_enus")));
		Play.Do("wait 1");
		Tap("play_btn_enus");
		Assert.True(Play.Until(() => Application.loadedLevelName == "MapScene" && Shows("total_keys")));
		Play.Do("wait 1");

		Tap("stage_spot", 3);
		Assert.True(Play.Until(() => Application.loadedLevelName == "GameScene"));
		Assert.Equal(4, LevelManager.levelNumber);
		Assert.Empty(EngineHost.Exceptions);
	}

	// G12 (and G7 with no lives): a level tapped with 0 lives opens the buy-lives screen with the
	// refill countdown; unpaid -> error, no lives; refused once the clock has filled them; a test's
	// paid LIFE_REFIL -> lives full.
	[Fact]
	public void G12_NoLivesOpensBuyLivesAndAPaidRefillFillsThem()
	{
		ToMap(() => { Prefs.SetProgress(3); Prefs.SetTotalLives(0); });
		Tap("stage_spot", 3);
		Assert.True(Play.Until(() => Shows("get_more_lives_appurchase"), 3f));
		Play.Do("wait 1");
		Assert.Equal("MapScene", Application.loadedLevelName);
		Assert.True(ShowsText(Glossary.Get("proxima_vida")));
		Assert.True(ShowsText("08:5"));

		Tap(Glossary.Get("buyLivesScreen_buy_button"));
		Play.Do("wait 1");
		Assert.True(ShowsText(Glossary.Get("compra_erro")));
		Assert.Equal(0, Prefs.GetTotalLives());
		Tap("close_btn");
		Play.Do("wait 1");

		// 45 minutes away from the app: the saved start is that far back when it comes back
		Prefs.SetString(InsaneTimer.FormatKey("LifeTimer"), Ago(5 * 540 + 10));
		EngineHost.SendApplicationPause(true);
		EngineHost.SendApplicationPause(false);
		Play.Do("wait 0.5");
		Assert.Equal(5, GameLivesManager.instance.totalLives);
		string heard = Printed(() => { Tap(Glossary.Get("buyLivesScreen_buy_button")); Do("wait 1"); });
		Assert.True(ShowsText(Glossary.Get("vidas_no_maximo")));
		Assert.DoesNotContain("GoogleIAB purchase", heard);

		ToMap(() => { Prefs.SetProgress(3); Prefs.SetTotalLives(0); });
		Tap("stage_spot", 3);
		Play.Do("wait 1.5");
		GoogleIAB.PayForTest(Sku(ProductsEnum.LIFE_REFIL));
		Tap(Glossary.Get("buyLivesScreen_buy_button"));
		Play.Do("wait 1");
		Assert.True(ShowsText(Glossary.Get("compra_vida_refil_sucesso")));
		Assert.Equal(5, Prefs.GetTotalLives());
		Assert.Equal(5, GameLivesManager.instance.totalLives);
		Assert.Empty(EngineHost.Exceptions);
	}

	// G14: lives come back by the clock (one per 540 s since the saved LifeTimer start); the map shows
	// the count and the mm:ss to the next one, then FULL. The "lives full" notification is the time left
	// plus a period per further missing life, after a life comes back in play and after a return.
	[Fact]
	public void G14_LivesComeBackByTheClockAndTheMapShowsCountAndTime()
	{
		ToMap(() =>
		{
			Prefs.SetTotalLives(1);
			Prefs.SetString(InsaneTimer.FormatKey("LifeTimer"), Ago(540 + 100));
		});
		Assert.Equal(2, GameLivesManager.instance.totalLives);
		Assert.Contains(Play.Screen(), l => l.Contains("text \"2\""));
		Assert.True(ShowsText("07:"));
		Assert.Contains(Glossary.Get("notification_lifeRefil"), ELANManager.scheduled[int.Parse(Prefs.GetString("Notification_CascaoLifeRefil"))]);
		Play.Do("wait 440");                                                            // a life comes back in play
		Assert.Equal(3, GameLivesManager.instance.totalLives);
		Assert.InRange(NotificationSeconds(), 2 * 540 - 2, 2 * 540);
		Prefs.SetString(InsaneTimer.FormatKey("LifeTimer"), Ago(540 + 200));            // back after a period and 200 s
		Play.Do("background");
		Assert.Equal(4, GameLivesManager.instance.totalLives);
		Assert.InRange(NotificationSeconds(), 540 - 200 - 2, 540 - 200);
		Play.Do("wait 341");
		Assert.Equal(5, GameLivesManager.instance.totalLives);
		Assert.True(ShowsText(Glossary.Get("cheio")));
		Assert.Equal(5, Prefs.GetTotalLives());
		Assert.False(Prefs.HasKey("Notification_CascaoLifeRefil"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// G16: the power-up screen before a level past 4: bought power-ups go into the stash, remove refunds; Play spends a
	// life and shows the objective screen.
	[Fact]
	public void G16_PowerUpScreenBuysRemovesAndPlaysToTheObjective()
	{
		ToMap(() => { Prefs.SetProgress(5); Prefs.SetTotalCoins(2000); });
		Tap("stage_spot", 5);
		Assert.True(Play.Until(() => Application.loadedLevelName == "GameScene" && Shows("jogar_btn_eng")));
		Play.Do("wait 2");
		Assert.True(ShowsText("LEVEL 06"));

		Tap("power_up_buying_holder_green", 0);
		Play.Do("wait 0.5");
		Tap("power_up_buying_holder_green", 1);
		Play.Do("wait 0.5");
		Assert.Equal(new[] { (int)PowerUpsEnum.BulletTime, (int)PowerUpsEnum.Magnet }, Prefs.GetStash());
		Assert.Equal(2000 - 150 - 200, Prefs.GetTotalCoins());
		Assert.True(Shows("slot_bulletime") && Shows("slot_magnetismo"));

		Tap("remove_power_up", 0);
		Play.Do("wait 0.5");
		Assert.Equal(new[] { (int)PowerUpsEnum.Magnet }, Prefs.GetStash());
		Assert.Equal(2000 - 200, Prefs.GetTotalCoins());

		Tap("jogar_btn_eng");
		Assert.True(Play.Until(() => Shows("box_missao"), 3f));
		Assert.Equal(4, GameLivesManager.instance.totalLives);
		Assert.Empty(EngineHost.Exceptions);
	}

	// G11: the coins "+" opens the bank with its four packs; unpaid -> error and no coins; a test's
	// paid COINS_1 -> +600 coins, shown on the map.
	[Fact]
	public void G11_BuyCoinsGivesCoinsOnlyForAPaidPack()
	{
		ToMap(() => Prefs.SetTotalCoins(100));
		Tap("stage_more_coins_btn", 0);
		Play.Do("wait 1.5");
		Assert.True(ShowsText(Glossary.Get("banco")));
		Assert.Equal(4, Count(Glossary.Get("buyCoinsScreen_buy_button")));
		foreach (string coins in new[] { "600", "2400", "10200", "30000" }) Assert.True(ShowsText(coins), coins);

		Tap(Glossary.Get("buyCoinsScreen_buy_button"), 0);
		Play.Do("wait 1");
		Assert.True(ShowsText(Glossary.Get("compra_erro")));
		Assert.Equal(100, Prefs.GetTotalCoins());
		Tap("close_btn", 1);
		Play.Do("wait 1");

		GoogleIAB.PayForTest(Sku(ProductsEnum.COINS_1));
		Tap(Glossary.Get("buyCoinsScreen_buy_button"), 0);
		Play.Do("wait 1");
		Assert.True(ShowsText(Glossary.Get("compra_coins_sucesso")));
		Assert.Equal(700, Prefs.GetTotalCoins());
		Assert.True(ShowsText("000700"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// G15: upgrading a card costs coins and starts its timer; at the end the level rises with a
	// popup; speed-up finishes at once for coins; without the coins the bank opens instead.
	[Fact]
	public void G15_UpgradesCostCoinsRunATimerAndRaiseTheLevel()
	{
		ToMap(() => Prefs.SetTotalCoins(1000));
		Tap("stage_powerup");
		Play.Do("wait 1.5");
		Assert.True(ShowsText(Glossary.Get("loja")));
		string upgrade = Glossary.Get("upgradeScreen_upgrade_button");

		TapFromLeft(upgrade, 0);
		Play.Do("wait 1");
		Assert.Equal(1000 - 200, Prefs.GetTotalCoins());
		Assert.True(Prefs.HasKey(InsaneTimer.FormatKey("CardBulletTimeTimer")));
		Assert.Equal(0, Prefs.GetUpgradeLevel(PowerUpsEnum.BulletTime));
		Play.Do("wait 60");
		Assert.Equal(1, Prefs.GetUpgradeLevel(PowerUpsEnum.BulletTime));
		Assert.True(ShowsText(string.Format(Glossary.Get("upgrade_complete"), Glossary.Get("powerup_bullettime"))));
		Tap("close_btn", Count("close_btn") - 1);
		Play.Do("wait 1");

		TapFromLeft(upgrade, 1);
		Play.Do("wait 1");
		Assert.Equal(800 - 500, Prefs.GetTotalCoins());
		Tap(Glossary.Get("upgradeScreen_finish_button"));
		Play.Do("wait 1");
		Assert.Equal(300 - 150, Prefs.GetTotalCoins());
		Assert.Equal(1, Prefs.GetUpgradeLevel(PowerUpsEnum.Headstart));
		Tap("close_btn", Count("close_btn") - 1);
		Play.Do("wait 1");

		TapFromLeft(upgrade, 2);
		Play.Do("wait 1.5");
		Assert.Equal(150, Prefs.GetTotalCoins());
		Assert.True(ShowsText(Glossary.Get("banco")));
		Assert.Equal(0, Prefs.GetUpgradeLevel(PowerUpsEnum.Magnet));
		Assert.Empty(EngineHost.Exceptions);
	}

	// G8: the gift box at a reached 5th level gives a random gift (types 2..5: a power-up into the
	// stash) and is gone; the one at level 10 asks to complete level 10.
	[Fact]
	public void G8_GiftBoxesGiveAGiftOnceReached()
	{
		ToMap(() => Prefs.SetProgress(5));
		int boxes = Count("stage_gift_powerup");
		Tap("stage_gift_powerup", 0);
		Play.Do("wait 1");
		Assert.True(ShowsText(Glossary.Get("novo_gift").Split('\n')[0]));
		Assert.Single(Prefs.GetStash());
		Assert.Equal(new[] { true, false }, Prefs.GetGrabbedGifts().Take(2));
		Assert.Equal(boxes - 1, Count("stage_gift_powerup"));
		Tap("close_btn", Count("close_btn") - 1);
		Play.Do("wait 1");

		Tap("stage_gift_powerup", 0);
		Play.Do("wait 1");
		Assert.True(ShowsText(string.Format(Glossary.Get("gift_precisa_passar_da_fase"), 10)));
		Assert.Equal(new[] { true, false }, Prefs.GetGrabbedGifts().Take(2));
		Assert.Empty(EngineHost.Exceptions);
	}

	// G9: at level 10 of world 1 the gate plays the lock sound and opens the unlock screen; buying is
	// unpaid; a test's paid UNLOCK_1 -> _worldProgress 2 and the Map reloads with level 11 open.
	[Fact]
	public void G9_TheGateOpensUnlockWorldAndAPaidUnlockOpensTheNextWorld()
	{
		ToMap(() => Prefs.SetProgress(10));
		Assert.Contains("Sound: play LOCKED", Printed(() => Tap("stage_locked")));
		Play.Do("wait 1");
		Assert.True(ShowsText(Glossary.Get("unlock_to_open")));

		Tap(Glossary.Get("btn_unlock_iap"));
		Play.Do("wait 1");
		Assert.True(ShowsText(Glossary.Get("compra_erro")));
		Assert.Equal(1, Prefs.GetWorldProgress());
		Tap("close_btn", Count("close_btn") - 1);
		Play.Do("wait 1");

		GoogleIAB.PayForTest(Sku(ProductsEnum.UNLOCK_1));
		try
		{
			Tap(Glossary.Get("btn_unlock_iap"));
			Assert.True(Play.Until(() => Application.loadedLevelName == "LoadingScene", 3f));
			Assert.True(Play.Until(() => Application.loadedLevelName == "MapScene" && Shows("total_keys")));
			Assert.Equal(2, Prefs.GetWorldProgress());
			Play.Do("wait 1");
			Assert.False(Shows("stage_locked"));
			Assert.Equal(11, PlayableSpots());
			Assert.Empty(EngineHost.Exceptions);
		}
		finally
		{
			GoogleIAB.consumeProduct(Sku(ProductsEnum.UNLOCK_1));
		}
	}

	// G10: the key button shows the keys left (earned - used); signed out it asks to connect to
	// Facebook (the signed-in popup is in the G29 key test).
	[Fact]
	public void G10_KeyButtonAsksToConnectWhenSignedOut()
	{
		ToMap(() => { Prefs.SetInt("EarnedKeys", 3); Prefs.SetInt("UsedKeys", 1); });
		Assert.Contains(Play.Screen(), l => l.Contains("text \"2\""));
		Tap("total_keys");
		Play.Do("wait 1");
		Assert.True(ShowsText(Glossary.Get("fb_precisa_conectar")));
		Assert.Empty(EngineHost.Exceptions);
	}

	// G13: on the 3rd map visit (LifeCapAdCount) the life-cap offer opens by itself, and the lives "+"
	// opens it too; unpaid -> error; a test's paid LIFE_CAP_1 -> cap 8 and lives refilled to 8.
	[Fact]
	public void G13_LifeCapOfferAndAPaidCapRaiseLivesToEight()
	{
		ToMap(() => { Prefs.SetInt("LifeCapAdCount", 2); Prefs.SetTotalLives(2); });
		Assert.True(ShowsText(Glossary.Get("maximo_vidas")));
		Assert.Equal(0, Prefs.GetInt("LifeCapAdCount"));
		Tap("close_btn");
		Play.Do("wait 1");
		Assert.False(ShowsText(Glossary.Get("maximo_vidas")));

		Tap("stage_more_coins_btn", 1);
		Play.Do("wait 1");
		Assert.True(ShowsText(Glossary.Get("maximo_vidas")));
		Tap(Glossary.Get("buyLivesScreen_buy_button"));
		Play.Do("wait 1");
		Assert.True(ShowsText(Glossary.Get("compra_erro")));
		Assert.Equal(5, GameLivesManager.LIFE_CAP);
		Tap("close_btn", Count("close_btn") - 1);
		Play.Do("wait 1");

		GoogleIAB.PayForTest(Sku(ProductsEnum.LIFE_CAP_1));
		try
		{
			Tap(Glossary.Get("buyLivesScreen_buy_button"));
			Play.Do("wait 1");
			Assert.True(ShowsText(Glossary.Get("compra_vida_cap_sucesso")));
			Assert.Equal(8, GameLivesManager.LIFE_CAP);
			Assert.Equal(8, GameLivesManager.instance.totalLives);
			Assert.Equal(8, Prefs.GetTotalLives());
			Assert.Empty(EngineHost.Exceptions);
		}
		finally
		{
			GoogleIAB.consumeProduct(Sku(ProductsEnum.LIFE_CAP_1));
		}
	}

	// G28: at progress 5 with RatingDate passed the map offers the rating prompt; Later stores
	// REMINDME and a date one day ahead.
	[Fact]
	public void G28_RatingPromptLaterRemindsTomorrow()
	{
		ToMap(() => { Prefs.SetProgress(5); Prefs.SetReminderDate(Ago(60)); });
		Play.Do("wait 2");
		Assert.True(ShowsText(Glossary.Get("dar_estrelas")));
		Tap(Glossary.Get("btn_later"));
		Play.Do("wait 1");
		Assert.False(ShowsText(Glossary.Get("dar_estrelas")));
		Assert.Equal(PlayerPrefsManager.RatingState.REMINDME, Prefs.GetRatingState());
		double hours = (DateTimeUtils.DateFromString(Prefs.GetReminderDate()) - DateTime.Now).TotalHours;
		Assert.InRange(hours, 23.9, 24.1);
		Assert.Empty(EngineHost.Exceptions);
	}

	#region Rules
	// Playable stages on the map (the spot drawn clear, with a callback).
	static int PlayableSpots()
	{
		return GUIManager.instance.guiButtons.Count(b => b != null && b.normalState.name == "stage_spot" && b.normalState.alpha == 0f && b.HasCallback(GUIEnums.CallbackType.BEGAN));
	}

	// A stage (0-based index i) is playable when i <= _progress and i <= _worldProgress*10; the gate
	// opens the unlock screen only at the world's last level, otherwise it names that level.
	[Fact]
	public void LevelGating()
	{
		ToMap(() => Prefs.SetProgress(0));
		Assert.Equal(1, PlayableSpots());
		ToMap(() => Prefs.SetProgress(9));
		Assert.Equal(10, PlayableSpots());
		Tap("stage_locked");
		Play.Do("wait 1");
		Assert.True(ShowsText(string.Format(Glossary.Get("gate_precisa_passar_da_fase"), 10)));
		Assert.False(ShowsText(Glossary.Get("unlock_to_open")));
		ToMap(() => Prefs.SetProgress(25));
		Assert.Equal(11, PlayableSpots());
		ToMap(() => { Prefs.SetProgress(25); Prefs.SetWorldProgress(2); });
		Assert.Equal(21, PlayableSpots());
		ToMap(() => { Prefs.SetProgress(25); Prefs.SetWorldProgress(3); });
		Assert.Equal(26, PlayableSpots());
		Assert.Empty(EngineHost.Exceptions);
	}

	static GameLivesManager Lives(int pLives, double pTimerStartedAgo)
	{
		Play.Start(() =>
		{
			Prefs.SetTotalLives(pLives);
			if (pTimerStartedAgo >= 0) Prefs.SetString(InsaneTimer.FormatKey("LifeTimer"), Ago(pTimerStartedAgo));
		});
		return GameLivesManager.instance;
	}

	static int NotificationSeconds()
	{
		string text = ELANManager.scheduled[int.Parse(Prefs.GetString("Notification_CascaoLifeRefil"))];
		return int.Parse(System.Text.RegularExpressions.Regex.Match(text, @"\(in (\d+) s\)").Groups[1].Value);
	}

	// One life per full 540 s since the saved start (the start moves on by the cycles counted), up to
	// the cap; the time left is 540 minus the rest; the refill notice fires when all are back; a
	// level start restarts the wait only when the timer is not running.
	[Fact]
	public void LifeTimerArithmetic()
	{
		GameLivesManager lives = Lives(1, 3 * 540 + 30);
		Assert.Equal(4, lives.totalLives);
		Assert.InRange(lives.GetRemainingSeconds(), 508, 510);
		Assert.InRange(NotificationSeconds(), 508, 510);
		Assert.InRange((DateTime.Now - DateTimeUtils.DateFromString(Prefs.GetString(InsaneTimer.FormatKey("LifeTimer")))).TotalSeconds, 29, 32);

		lives = Lives(2, 100);
		Assert.Equal(2, lives.totalLives);
		Assert.InRange(NotificationSeconds(), 440 + 2 * 540 - 2, 440 + 2 * 540);
		Assert.True(lives.RemoveLife(1));
		Assert.Equal(1, Prefs.GetTotalLives());
		Assert.InRange(lives.GetRemainingSeconds(), 438, 440);
		Assert.True(lives.RemoveLife(1));
		Assert.False(lives.RemoveLife(1));
		Assert.Equal(0, lives.totalLives);

		lives = Lives(2, 5 * 540);
		Assert.Equal(5, lives.totalLives);
		Assert.Null(lives.lifeTimer);
		Assert.False(Prefs.HasKey(InsaneTimer.FormatKey("LifeTimer")));
		Assert.False(Prefs.HasKey("Notification_CascaoLifeRefil"));
		lives.AddLife(3);
		Assert.Equal(5, Prefs.GetTotalLives());

		lives = Lives(5, -1);
		Assert.True(lives.RemoveLife(1));
		Assert.InRange(lives.GetRemainingSeconds(), 539, 540);
		Play.Do("wait 541");
		Assert.Equal(5, lives.totalLives);

		// A device whose calendar is not the Gregorian one reads back the start it saved.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("th-TH");
		try
		{
			lives = Lives(5, -1);
			Assert.True(lives.RemoveLife(1));
			Play.Start(null, Application.persistentDataPath);
			Assert.InRange(GameLivesManager.instance.GetRemainingSeconds(), 538, 540);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	// To the power-up screen of a level (1-based) from the map.
	static void ToPowerUps(int pLevel, int pCoins)
	{
		ToMap(() => { Prefs.SetProgress(pLevel - 1); Prefs.SetTotalCoins(pCoins); });
		Tap("stage_spot", pLevel - 1);
		Assert.True(Play.Until(() => Application.loadedLevelName == "GameScene" && Shows("jogar_btn_eng")));
		Play.Do("wait 2");
	}

	// Levels 1-4 sell nothing; later: at most three, each once, paid in full; without the coins the
	// bank opens; Menu goes back to the Map with the stash kept.
	[Fact]
	public void PowerUpStashLimits()
	{
		ToPowerUps(4, 2000);
		Tap("power_up_buying_holder_green", 0);
		Play.Do("wait 0.5");
		Assert.True(ShowsText(Glossary.Get("powerups_no_tutorial")));
		Assert.Empty(Prefs.GetStash());
		Assert.Equal(2000, Prefs.GetTotalCoins());

		ToPowerUps(7, 1300);
		foreach (int card in new[] { 0, 0, 1, 2, 3 })
		{
			Tap("power_up_buying_holder_green", card);
			Play.Do("wait 0.5");
		}
		Assert.Equal(new[] { (int)PowerUpsEnum.BulletTime, (int)PowerUpsEnum.Magnet, (int)PowerUpsEnum.Skate }, Prefs.GetStash());
		Assert.Equal(1300 - 150 - 200 - 600, Prefs.GetTotalCoins());
		Assert.Equal(3, Count("remove_power_up"));

		Tap("remove_power_up", 1);
		Play.Do("wait 0.5");
		Assert.Equal(350 + 200, Prefs.GetTotalCoins());
		Tap("power_up_buying_holder_green", 3);
		Play.Do("wait 0.5");
		Assert.Equal(new[] { (int)PowerUpsEnum.BulletTime, (int)PowerUpsEnum.Skate, (int)PowerUpsEnum.Headstart }, Prefs.GetStash());
		Assert.Equal(250, Prefs.GetTotalCoins());

		Tap("return_mainmenu_btn");
		Assert.True(Play.Until(() => Application.loadedLevelName == "MapScene" && Shows("total_keys")));
		Assert.Equal(new[] { (int)PowerUpsEnum.BulletTime, (int)PowerUpsEnum.Skate, (int)PowerUpsEnum.Headstart }, Prefs.GetStash());
		Assert.Equal(5, Prefs.GetTotalLives());

		ToPowerUps(7, 100);
		Tap("power_up_buying_holder_green", 0);
		Play.Do("wait 1");
		Assert.True(ShowsText(Glossary.Get("banco")));
		Assert.Equal(100, Prefs.GetTotalCoins());
		Assert.Empty(Prefs.GetStash());
		Assert.Empty(EngineHost.Exceptions);
	}
	// Upgrading from level n costs UpgradeCostPerLevel[n] and waits UpgradeTimePerLevel[n]; speed-up
	// costs UpgradeSpeedUpCostPerLevel[n]; a card at level 6 takes no upgrade; levels are stored at
	// most 6; an upgrade that ends outside the Map is announced at the next Map start.
	[Fact]
	public void UpgradeCostsAndDurations()
	{
		ToMap(() => { Prefs.SetTotalCoins(5000); Prefs.SetUpgradeLevel(PowerUpsEnum.Magnet, 2); Prefs.SetUpgradeLevel(PowerUpsEnum.BulletTime, 6); });
		Tap("stage_powerup");
		Play.Do("wait 1.5");
		string upgrade = Glossary.Get("upgradeScreen_upgrade_button");
		TapFromLeft(upgrade, 0);
		Play.Do("wait 1");
		Assert.Equal(5000, Prefs.GetTotalCoins());
		Assert.False(Prefs.HasKey(InsaneTimer.FormatKey("CardBulletTimeTimer")));

		TapFromLeft(upgrade, 2);
		Play.Do("wait 1");
		Assert.Equal(5000 - 1500, Prefs.GetTotalCoins());
		Assert.Equal(2700f, InsaneTimer.GetTimer("CardMagnetTimer").totalTime);
		Assert.True(ShowsText("2000"));
		Prefs.SetUpgradeLevel(PowerUpsEnum.Skate, 9);
		Assert.Equal(6, Prefs.GetUpgradeLevel(PowerUpsEnum.Skate));
		Tap("close_btn");
		Play.Do("wait 1");

		ToMap(() => Prefs.SetTotalCoins(1000));
		Tap("stage_powerup");
		Play.Do("wait 1.5");
		TapFromLeft(Glossary.Get("upgradeScreen_upgrade_button"), 0);
		Play.Do("wait 1");
		Tap("close_btn");
		Play.Do("wait 1");
		Tap("stage_spot", 0);
		Assert.True(Play.Until(() => Application.loadedLevelName == "GameScene" && Shows("jogar_btn_eng")));
		Play.Do("wait 61");
		Assert.Equal(1, Prefs.GetUpgradeLevel(PowerUpsEnum.BulletTime));
		Tap("return_mainmenu_btn");
		Assert.True(Play.Until(() => Application.loadedLevelName == "MapScene" && Shows("total_keys")));
		Play.Do("wait 1");
		Assert.True(ShowsText(string.Format(Glossary.Get("upgrade_complete"), Glossary.Get("powerup_bullettime"))));
		Assert.Empty(EngineHost.Exceptions);
	}

	// The unlock window's key button works only while EarnedKeys > UsedKeys; a key opens the next world.
	[Fact]
	public void UnlockWorldWithAKey()
	{
		string use = Glossary.Get("key_use_btn");
		ToMap(() => { Prefs.SetProgress(10); Prefs.SetInt("EarnedKeys", 1); Prefs.SetInt("UsedKeys", 1); });
		Tap("stage_locked");
		Play.Do("wait 1");
		Assert.Contains(Play.Screen(), l => l.Contains("\"" + use + "\"") && l.Contains("alpha=0.5"));
		Tap(use);
		Play.Do("wait 2");
		Assert.Equal(1, Prefs.GetUsedKeys());
		Assert.Equal(1, Prefs.GetWorldProgress());

		ToMap(() => { Prefs.SetProgress(10); Prefs.SetInt("EarnedKeys", 2); Prefs.SetInt("UsedKeys", 1); });
		Tap("stage_locked");
		Play.Do("wait 1");
		Assert.True(ShowsText("1"));
		Tap(use);
		Assert.True(Play.Until(() => Application.loadedLevelName == "LoadingScene", 3f));
		Assert.True(Play.Until(() => Application.loadedLevelName == "MapScene" && Shows("total_keys")));
		Assert.Equal(2, Prefs.GetUsedKeys());
		Assert.Equal(2, Prefs.GetWorldProgress());
		Assert.Empty(EngineHost.Exceptions);
	}

	static bool RatingShown(int pProgress, PlayerPrefsManager.RatingState pState, double pDateAgo)
	{
		ToMap(() =>
		{
			Prefs.SetProgress(pProgress);
			Prefs.SetRatingState(pState);
			if (!double.IsNaN(pDateAgo)) Prefs.SetReminderDate(Ago(pDateAgo));
		});
		Play.Do("wait 2");
		return ShowsText(Glossary.Get("dar_estrelas"));
	}

	// The prompt comes at progress 5, 10, ... when not rated or reminded, once RatingDate has passed;
	// with no date it sets one a minute ahead; Yes opens the store page (RATED), No stores DONT_ASK.
	[Fact]
	public void RatingDates()
	{
		Assert.False(RatingShown(5, PlayerPrefsManager.RatingState.NOT_RATED, double.NaN));
		Assert.InRange((DateTimeUtils.DateFromString(Prefs.GetReminderDate()) - DateTime.Now).TotalSeconds, 55, 61);
		Assert.False(RatingShown(4, PlayerPrefsManager.RatingState.NOT_RATED, 60));
		Assert.False(RatingShown(0, PlayerPrefsManager.RatingState.NOT_RATED, 60));
		Assert.False(RatingShown(10, PlayerPrefsManager.RatingState.REMINDME, -3600));
		Assert.False(RatingShown(10, PlayerPrefsManager.RatingState.DONT_ASK, 60));
		Assert.False(RatingShown(10, PlayerPrefsManager.RatingState.RATED, 60));

		Assert.True(RatingShown(10, PlayerPrefsManager.RatingState.REMINDME, 60));
		Tap(Glossary.Get("btn_no"));
		Play.Do("wait 1");
		Assert.Equal(PlayerPrefsManager.RatingState.DONT_ASK, Prefs.GetRatingState());

		Assert.True(RatingShown(15, PlayerPrefsManager.RatingState.NOT_RATED, 60));
		string heard = Printed(() => { Tap(Glossary.Get("btn_yes")); Do("wait 1"); });
		Assert.Contains("OpenURL: market://details?id=", heard);
		Assert.Equal(PlayerPrefsManager.RatingState.RATED, Prefs.GetRatingState());
		Assert.False(ShowsText(Glossary.Get("dar_estrelas")));
		Assert.Empty(EngineHost.Exceptions);
	}
	#endregion
}

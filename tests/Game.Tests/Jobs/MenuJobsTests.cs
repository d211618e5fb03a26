/*
 * Tests of the splash and main menu. Each test starts the game on a fresh data folder with
 * Play.Start, waits for the menu, then acts through taps, keys and waits. It checks PlayerPrefs,
 * scheduled notifications, scene changes and what is on screen. Passing the returned folder back
 * to Play.Start makes a second run on the same saved data. Every test ends by asserting that the
 * engine host recorded no exception.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

// Jobs G1-G6: splash and main menu, from the player's scenes and commands.
public class MenuJobsTests
{
	/// <summary>
	/// Each name is read as a PlayerPrefs key, "Notification_" plus the name, holding the id of
	/// that scheduled reminder.
	/// </summary>
	static readonly string[] Reminders = { "AnjinhoEm3Dias", "ComeBackToGame7", "ComeBackToGame14", "ComeBackToGame21", "ComeBackToGame28" };

	/// <summary>
	/// Runs frames until the menu scene is loaded and its play button is on screen, within
	/// Play.Until's default 30 seconds of game time, then runs another half second before the test
	/// acts.
	/// </summary>
	static void MenuReached()
	{
		Assert.True(Play.Until(() => Application.loadedLevelName == "MenuScene" && Shows("play_btn_enus")));
		Play.Do("wait 0.5");
	}

	static string ReminderId(string pName)
	{
		// The id is kept as a string, so callers parse it to an int before looking it up in
		// ELANManager.scheduled.
		return PlayerPrefsManager.instance.GetString("Notification_" + pName);
	}

	[Fact]
	public void G1_SplashSchedulesTheFiveRemindersAndASecondStartReplacesThem()
	{
		string folder = Play.Start();
		MenuReached();
		string[] first = Reminders.Select(ReminderId).ToArray();
		Assert.All(first, id => Assert.True(ELANManager.scheduled.ContainsKey(int.Parse(id))));
		Assert.Contains("(in 259", ELANManager.scheduled[int.Parse(ReminderId("AnjinhoEm3Dias"))]);

		// Passing the first run's folder makes this a second start on the same saved prefs.
		Play.Start(null, folder);
		MenuReached();
		string[] second = Reminders.Select(ReminderId).ToArray();
		// For each reminder, the second start stored a new id, dropped the old one and scheduled
		// the new one.
		for (int i = 0; i < Reminders.Length; i++)
		{
			Assert.NotEqual(first[i], second[i]);
			Assert.False(ELANManager.scheduled.ContainsKey(int.Parse(first[i])));
			Assert.True(ELANManager.scheduled.ContainsKey(int.Parse(second[i])));
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void G2_PlayOnAFreshFolderGoesToLevel1WithoutThePowerUpScreen()
	{
		Play.Start();
		MenuReached();
		Tap("play_btn_enus");
		Assert.True(Play.Until(() => Application.loadedLevelName == "GameScene" && Shows("pause_btn")));
		Assert.Equal(1, LevelManager.levelNumber);
		Assert.False(Shows("power_up_holder"));
		Assert.Equal(1, PlayerPrefs.GetInt("FirstTimeRunning", -1));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void G3_SoundToggleFlipsTheStateAndIconAndHoldsOnTheNextStart()
	{
		string folder = Play.Start();
		MenuReached();
		Tap("sound_on");
		Play.Do("wait 0.5");
		// The default of 1 reads a missing key as sound on, so 0 shows that the toggle wrote the
		// key.
		Assert.Equal(0, PlayerPrefsManager.instance.GetInt("SoundEnabled", 1));
		Assert.False(SoundManager.instance.soundsEnabled);
		Assert.True(Shows("sound_off"));
		Assert.False(Shows("sound_on"));

		Play.Start(null, folder);
		MenuReached();
		Assert.True(Shows("sound_off"));
		Assert.False(SoundManager.instance.soundsEnabled);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void G4_RestorePurchasesUnlocksNothingUnpaidAndAnOwnedUnlockRaisesTheWorld()
	{
		Play.Start();
		MenuReached();
		string sku = Sku(ProductsEnum.UNLOCK_2);
		Tap("restore_purchase");
		Play.Do("wait 1");
		Assert.Equal(1, PlayerPrefsManager.instance.GetWorldProgress());
		Assert.False(Shows("black_overlay"));
		try
		{
			// Bought on this install, then restored on a new one.
			GoogleIAB.PayForTest(sku);
			IAPManager.instance.BuyProduct(ProductsEnum.UNLOCK_2);
			Play.Start();
			MenuReached();
			Assert.Equal(1, PlayerPrefsManager.instance.GetWorldProgress());
			Tap("restore_purchase");
			Play.Do("wait 1");
			Assert.Equal(3, PlayerPrefsManager.instance.GetWorldProgress());
		}
		finally
		{
			GoogleIAB.consumeProduct(sku);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void G5_EscapeOpensTheExitBoxAndYesQuits()
	{
		Play.Start();
		MenuReached();
		Play.Do("key Escape", "wait 1");
		Assert.True(Shows("quit_box"));
		Tap("quit_yes_btn");
		Assert.True(EngineHost.QuitRequested);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void G6_CrossPromotionBannerSendsTheEventAndOpensTheStorePage()
	{
		Play.Start();
		MenuReached();
		// Printed captures console output during the tap, which is where the OpenURL line appears.
		string printed = Printed(() => Tap("balao_us_0024"));
		Assert.Equal("GA design event: CrossPromotion:Dorvovel", GA.events.Last());
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", printed);
		Assert.Empty(EngineHost.Exceptions);
	}

	// First run: Return starts, Escape during the animation does nothing, level 1; later runs: the Map.
	[Fact]
	public void FirstRunGoesToTheGameAndLaterRunsToTheMap()
	{
		string folder = Play.Start();
		MenuReached();
		// Escape comes 0.3 seconds after Return, while the start animation runs, and must not open
		// the exit box.
		Play.Do("key Return", "wait 0.3", "key Escape", "wait 0.5");
		Assert.False(Shows("quit_box"));
		Assert.True(MenuScene.instance.pressedStart);
		Assert.True(Play.Until(() => Application.loadedLevelName == "GameScene"));
		Assert.Equal(1, LevelManager.levelNumber);

		Play.Start(null, folder);
		MenuReached();
		Tap("play_btn_enus");
		Assert.True(Play.Until(() => Application.loadedLevelName == "MapScene"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// Escape and No close the box (a key while it slides away changes nothing), it opens again, the
	// menu buttons are locked while it is open, and Return quits.
	[Fact]
	public void ExitBoxTogglesAndLocksTheMenu()
	{
		Play.Start();
		MenuReached();
		Play.Do("key Escape", "wait 1");
		Assert.True(Shows("quit_box"));
		Play.Do("key Escape", "wait 1");
		Assert.False(Shows("quit_box"));
		Play.Do("key Escape", "wait 1");
		// This tap comes while the box is open, so pressedStart stays false.
		Tap("play_btn_enus");
		Play.Do("wait 1");
		Assert.False(MenuScene.instance.pressedStart);
		Tap("quit_no_btn");
		Play.Do("key Escape", "wait 1");                                                // a key while it slides out does nothing more
		Assert.False(Shows("quit_box"));
		Assert.False(EngineHost.QuitRequested);
		Play.Do("key Escape", "wait 1", "key Return");
		Assert.True(EngineHost.QuitRequested);
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	// LastOpenedDate holds the last start plus 3 days: +1 Anjinho only once that date has passed.
	[Fact]
	public void AnjinhoBonusOnlyAfterThreeDaysAway()
	{
		// Stores LastOpenedDate as now plus (3 - days) before the first scene loads. For days 2.9
		// the date is still 0.1 day ahead, so there is no bonus and the count stays 3. For days 3
		// or 10 the date has passed, so the count is 4.
		Func<double, int> startAfter = days =>
		{
			Play.Start(() => PlayerPrefsManager.instance.SetString("LastOpenedDate", DateTimeUtils.StringFromDate(DateTime.Now.AddDays(3 - days))));
			Play.Do("wait 0.2");
			return PlayerPrefsManager.instance.GetAnjinhos();
		};
		Assert.Equal(3, startAfter(2.9));
		Assert.Equal(4, startAfter(3));
		Assert.Equal(4, startAfter(10));

		Play.Start();
		Play.Do("wait 0.2");
		Assert.Equal(3, PlayerPrefsManager.instance.GetAnjinhos());
		DateTime next = DateTimeUtils.DateFromString(PlayerPrefsManager.instance.GetString("LastOpenedDate"));
		// A plain start writes now plus 3 days again, which is checked to within 0.01 of a day.
		Assert.InRange((next - DateTime.Now).TotalDays, 2.99, 3.0);
		Assert.Empty(EngineHost.Exceptions);
	}
}

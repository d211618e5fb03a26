using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static Play;

// Facebook, social gifts and cloud progress, played from the Map on a data folder with a run
// behind it. The account file (facebook-account.json) is Ana (100) with friends Bia, Caio and Edu, who
// play (each a _User with a Progress row in parse-store.json), and Duda, who does not.
public class SocialJobsTests : IDisposable
{
	// Leaves no Facebook login behind for the next test (of any class).
	public void Dispose()
	{
		FB.Logout();
	}

	static PlayerPrefsManager Prefs { get { return PlayerPrefsManager.instance; } }

	const string Account = "{\"id\":\"100\",\"first_name\":\"Ana\",\"friends\":[{\"id\":\"200\",\"first_name\":\"Bia\"}," +
		"{\"id\":\"300\",\"first_name\":\"Caio\"},{\"id\":\"400\",\"first_name\":\"Duda\"},{\"id\":\"500\",\"first_name\":\"Edu\"}]}";

	// The server: the three friends who play (Bia and Edu at level 5, Caio at level 2); pMe adds Ana's
	// own _User row "me" (a second run: logged in, or pLoggedIn false: known to the server only).
	static JsonObject Server(bool pMe = false, bool pLoggedIn = true)
	{
		JsonObject store = new JsonObject { ["currentUser"] = pMe && pLoggedIn ? "me" : null, ["classes"] = new JsonObject() };
		Row(store, "_User", "bia", new JsonObject { ["Name"] = "Bia", ["fbid"] = "200" });
		Row(store, "_User", "caio", new JsonObject { ["Name"] = "Caio", ["fbid"] = "300" });
		Row(store, "_User", "edu", new JsonObject { ["Name"] = "Edu", ["fbid"] = "500" });
		Row(store, "Progress", "pbia", new JsonObject { ["player"] = Pointer("_User", "bia"), ["progress"] = 5, ["highscore"] = 5000, ["scores"] = Ints(1000, 1000, 1000, 1000, 1000) });
		Row(store, "Progress", "pcaio", new JsonObject { ["player"] = Pointer("_User", "caio"), ["progress"] = 2, ["highscore"] = 900, ["scores"] = Ints(500, 400) });
		Row(store, "Progress", "pedu", new JsonObject { ["player"] = Pointer("_User", "edu"), ["progress"] = 5, ["highscore"] = 2500, ["scores"] = Ints(500, 500, 500, 500, 500) });
		if (pMe)
			Row(store, "_User", "me", new JsonObject { ["Name"] = "Ana", ["fbid"] = "100", ["authData"] = new JsonObject { ["facebook"] = new JsonObject { ["id"] = "100" } } });
		return store;
	}

	static void Row(JsonObject pStore, string pClass, string pId, JsonObject pRow)
	{
		JsonObject classes = (JsonObject)pStore["classes"];
		if (classes[pClass] == null) classes[pClass] = new JsonObject();
		classes[pClass][pId] = pRow;
	}

	static JsonObject Pointer(string pClass, string pId)
	{
		return new JsonObject { ["__type"] = "Pointer", ["className"] = pClass, ["objectId"] = pId };
	}

	static JsonArray Ints(params int[] pValues)
	{
		return new JsonArray(pValues.Select(v => (JsonNode)v).ToArray());
	}

	// Ana's Progress row on the server, as PlayerProgressSync.Upload writes it.
	static JsonObject Progress(int[] pScores, int[] pStars, int pCoins, int pStashVersion, int[] pUpgrades, int[] pItems, bool[] pGifts, int pWorld, int pEarnedKeys, int pUsedKeys)
	{
		return new JsonObject { ["player"] = Pointer("_User", "me"), ["scores"] = Ints(pScores), ["stars"] = Ints(pStars), ["coins"] = pCoins,
			["stashVersion"] = pStashVersion, ["powerUpLevels"] = Ints(pUpgrades), ["items"] = Ints(pItems),
			["grabbedGifts"] = new JsonArray(pGifts.Select(g => (JsonNode)g).ToArray()), ["worldProgress"] = pWorld,
			["earnedKeys"] = pEarnedKeys, ["usedKeys"] = pUsedKeys, ["highscore"] = pScores.Sum(), ["progress"] = pScores.Count(s => s > 0) };
	}

	// A data folder with a run behind it, the account file (unless null), the server file and pPrefs;
	// Menu Play -> Map.
	static void ToMap(string pAccount, JsonObject pServer, Action pPrefs = null)
	{
		Play.Start(() =>
		{
			FB.Logout();
			if (pAccount != null) File.WriteAllText(Path.Combine(Application.persistentDataPath, "facebook-account.json"), pAccount);
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "parse-store.json"), pServer.ToJsonString());
			PlayerPrefs.SetInt("FirstTimeRunning", 1);
			if (pPrefs != null) pPrefs();
		});
		Assert.True(Play.Until(() => Shows("play_btn_enus"), 40f));
		Play.Do("wait 1");
		Tap("\"play_btn_enus\"");
		Assert.True(Play.Until(() => Application.loadedLevelName == "MapScene" && Shows("total_keys"), 30f));
		Play.Do("wait 1");
	}

	// A second run of a player who connected before: the game logs in again by itself on the Map.
	static void ToMapConnected(JsonObject pServer, Action pPrefs = null)
	{
		ToMap(Account, pServer, () =>
		{
			PlayerPrefs.SetInt("HasConnectedToFacebook", 1);
			Prefs.activePlayer = "100";
			Prefs.SetInt("stashVersion", 1);
			if (pPrefs != null) pPrefs();
		});
		Assert.True(Play.Until(() => Shows("Bia") && Shows("DISCONNECT")));
	}

	// The rows of one class in the server file (null while the file is being written).
	static JsonObject Rows(string pClass)
	{
		try
		{
			JsonNode store = JsonNode.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "parse-store.json")));
			return store["classes"][pClass] as JsonObject ?? new JsonObject();
		}
		catch (Exception)
		{
			return null;
		}
	}

	static JsonObject MyProgress()
	{
		JsonObject rows = Rows("Progress");
		return rows == null ? null : rows.Select(r => r.Value as JsonObject).FirstOrDefault(r => (string)r["player"]["objectId"] == "me");
	}

	// G29: connect on the Map: login, "me", the Parse user made, the first-connect bonus, activePlayer,
	// friends' faces on their stages, the ranking, and keys from the friend count (G10).
	[Fact]
	public void G29_ConnectFromTheMapFillsFacesRankingAndKeys()
	{
		ToMap(Account, Server());
		Assert.True(ShowsText("CONNECT WITH FACEBOOK"));
		Assert.Equal("1", Play.Screen().Where(l => l.StartsWith("FENNOTRO_KIDS_36_MAP_SCENE_FONT text")).Last().Split('"')[1]);

		Tap("\"2k_coins_btn\"");
		Assert.True(Play.Until(() => Shows("Bia") && Shows("DISCONNECT")));
		Play.Do("wait 1");
		Assert.False(ShowsText("loading"));
		Assert.True(ShowsText("EARNED 2000 COINS"));
		Assert.Equal("100", Prefs.activePlayer);
		Assert.Equal(2000, Prefs.GetTotalCoins());
		Assert.True(ShowsText("002000"));
		Assert.Contains(Rows("_User"), r => (string)r.Value["fbid"] == "100" && (string)r.Value["Name"] == "Ana" && (string)r.Value["authData"]["facebook"]["id"] == "100");

		// Faces: Bia and Edu share one portrait on stage 5 (two faces), Caio has one on stage 2.
		Assert.Equal(3, Count("FACEBOOK_MAPSCENE_FACES button \"icon\""));
		// Ranking by best score: Bia, Edu, Caio, then Ana with no score yet.
		var ranking = Play.Screen().Where(l => l.StartsWith("FACEBOOK_MAPSCENE_NAME_FONT_LAYER2 text")).OrderByDescending(l => Rect(l).y).Select(l => l.Split('"')[1]).ToList();
		Assert.Equal(new[] { "Bia", "Edu", "Caio", "Ana" }, ranking.Where(n => n.Length > 1 && n != "DISCONNECT").ToArray());
		Assert.True(ShowsText("005000") && ShowsText("002500") && ShowsText("000900"));

		// Three friends play: the first key tier (G10).
		Assert.Equal(2, Prefs.GetEarnedKeys());
		Assert.Equal("2", Play.Screen().Where(l => l.StartsWith("FENNOTRO_KIDS_36_MAP_SCENE_FONT text")).Last().Split('"')[1]);

		// Stage 5's stack fans out with each face centred in its frame, and closes back as it was built.
		Tap("close_btn");
		Func<List<string>> faces = () => Play.Screen().Where(l => l.StartsWith("FACEBOOK_MAPSCENE_FACES ")).ToList();
		List<string> built = faces();
		Tap("FACEBOOK_MAPSCENE_FACES button \"icon\"", 1);
		Play.Do("wait 1");
		List<string> open = faces();
		Assert.NotEqual(built, open);
		for (int i = 0; i < open.Count; i += 2)
			Assert.Equal(new[] { Rect(open[i]).x + 11, Rect(open[i]).y + 11 }, new[] { Rect(open[i + 1]).x, Rect(open[i + 1]).y });
		Tap("FACEBOOK_MAPSCENE_FACES button \"icon\"", 1);
		Play.Do("wait 1");
		Assert.Equal(built, faces());
		Assert.Empty(EngineHost.Exceptions);
	}

	// G29 without the account file: the connection error, the connect button again, and the game goes on.
	[Fact]
	public void G29_ConnectWithoutAnAccountShowsTheErrorAndPlaysOn()
	{
		ToMap(null, Server());
		Tap("\"2k_coins_btn\"");
		Assert.True(Play.Until(() => ShowsText("CONNECTION ERROR")));
		Assert.True(Shows("2k_coins_btn"));
		Assert.Equal("", Prefs.activePlayer);
		Assert.Equal(0, Prefs.GetTotalCoins());
		Assert.False(RemoteConnection.instance.isConnected);

		Tap("\"close_btn\"");
		Play.Do("wait 1");
		Tap("\"stage_spot\"", 0);
		Assert.True(Play.Until(() => Application.loadedLevelName == "GameScene" && Shows("jogar_btn_eng")));
		Assert.Empty(EngineHost.Exceptions);
	}

	// G29/G10: invite from the key popup: "need N more friends" and the invite button sends a request.
	[Fact]
	public void G29_KeyPopupAsksForMoreFriendsAndInvites()
	{
		ToMapConnected(Server(true));
		Tap("\"total_keys\"");
		Assert.True(Play.Until(() => ShowsText("you need 3 more friends")));
		Play.Do("wait 1");
		string printed = Printed(() => Tap("\"facebook_convidar_enus\""));
		Assert.Contains("FB app request", printed);
		Assert.Empty(EngineHost.Exceptions);
	}

	// G29: disconnect saves, uploads, logs out and reloads the Map offline.
	[Fact]
	public void G29_DisconnectSavesUploadsLogsOutAndReloads()
	{
		ToMapConnected(Server(true), () => Prefs.SetInt("coins", 321));
		Tap("LAYOUT_LAYER2 button \"facebook_titulo_holder\"");
		Assert.True(Play.Until(() => Application.loadedLevelName == "LoadingScene"));
		Assert.True(Play.Until(() => Application.loadedLevelName == "MapScene" && Shows("2k_coins_btn")));

		JsonObject uploaded = MyProgress();
		Assert.NotNull(uploaded);
		Assert.Equal(321, (int)uploaded["coins"]);
		Assert.Null(Parse.ParseUser.CurrentUser);
		Assert.False(FB.IsLoggedIn);
		Assert.Equal("", Prefs.activePlayer);
		Assert.False(Shows("Bia"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// G30: gifts from Bia (coins), Caio (a life) and Edu (a skate): claim one, then all; send one back and
	// send gifts to the friends who play.
	[Fact]
	public void G30_GiftsScreenClaimsSendsBackAndSendsToFriends()
	{
		JsonObject server = Server(true);
		string[] from = { "bia", "caio", "edu" };
		for (int i = 0; i < 3; i++)
		{
			Row(server, "Gift", "g" + i, new JsonObject { ["Index"] = i });
			Row(server, "GiftRelation", "r" + i, new JsonObject { ["From"] = Pointer("_User", from[i]), ["To"] = Pointer("_User", "me"), ["Gift"] = Pointer("Gift", "g" + i), ["Used"] = false });
		}
		Row(server, "GiftRelation", "old", new JsonObject { ["From"] = Pointer("_User", "bia"), ["To"] = Pointer("_User", "me"), ["Gift"] = Pointer("Gift", "g0"), ["Used"] = true });
		ToMapConnected(server, () => Prefs.SetInt("lives", 4));
		Assert.Equal(3, GiftConnection.gifts.Count);

		Tap("\"stage_gift_box\"");
		Assert.True(Play.Until(() => Count("\"friend_box\"") == 3 && ShowsText("Bia sent you a gift")));
		Play.Do("wait 1");
		Tap("\"friend_box\"", 0);
		Assert.True(Play.Until(() => ShowsText("Send back a gift!")));
		Assert.Equal(20, Prefs.GetTotalCoins());
		Assert.True((bool)Rows("GiftRelation")["r0"]["Used"]);
		Assert.False((bool)Rows("GiftRelation")["r1"]["Used"]);

		Tap("\"take_all_enus\"");
		Assert.True(Play.Until(() => Rows("GiftRelation") != null && Rows("GiftRelation").All(r => (bool)r.Value["Used"]) && Count("\"send_gift_icon\"") == 3));
		Assert.Equal(5, Prefs.GetTotalLives());
		Assert.Contains(PowerUpsEnum.Skate, Stash.powerUps.items);
		Assert.Empty(GiftConnection.gifts);

		// Send one back to Bia (SendGiftsV2), then to everyone who plays (SendGiftToAllTheseGuysV2): Bia
		// had one this hour, Caio and Edu get theirs.
		Tap("\"friend_box\"", 0);
		Assert.True(Play.Until(() => ShowsText("Gifts sent!")));
		Tap("\"send_gift_icon_enus\"");
		Assert.True(Play.Until(() => Rows("GiftRelation") != null && Rows("GiftRelation").Count == 7));
		var sent = Rows("GiftRelation").Where(r => (string)r.Value["From"]["objectId"] == "me").Select(r => (string)r.Value["To"]["objectId"]).OrderBy(id => id);
		Assert.Equal(new[] { "bia", "caio", "edu" }, sent);
		Assert.True(Play.Until(() => Count("POP_UP_WINDOW_FONT_MAP_SCENE text \"Gifts sent!\"") == 1));
		Assert.Empty(EngineHost.Exceptions);
	}

	// G30 on a full stash: a claimed power-up gift is used up but doesn't overfill the stash.
	[Fact]
	public void G30_APowerUpGiftClaimedOnAFullStashIsNotAdded()
	{
		JsonObject server = Server(true);
		Row(server, "Gift", "g0", new JsonObject { ["Index"] = (int)GiftType.MAGNET });
		Row(server, "GiftRelation", "r0", new JsonObject { ["From"] = Pointer("_User", "bia"), ["To"] = Pointer("_User", "me"), ["Gift"] = Pointer("Gift", "g0"), ["Used"] = false });
		int[] full = { (int)PowerUpsEnum.Skate, (int)PowerUpsEnum.BulletTime, (int)PowerUpsEnum.Headstart };
		ToMapConnected(server, () => Prefs.SetIntArray("PowerUps", full));
		Tap("stage_gift_box");
		Assert.True(Play.Until(() => Count("friend_box") == 1));
		Play.Do("wait 1");
		Tap("friend_box");
		Assert.True(Play.Until(() => ShowsText("Send back a gift!")));
		Assert.True((bool)Rows("GiftRelation")["r0"]["Used"]);
		Assert.Equal(full, Stash.powerUps.items.Select(p => (int)p));
		Assert.Equal(full, Prefs.GetStash());
		Assert.Empty(EngineHost.Exceptions);
	}

	// G30 after a connect in the session: the gifts waiting for Ana load; a claimed power-up is kept over a
	// restart; the ranking panel's gift button sends (Bia gets one, then none within the hour); a logout
	// drops the list.
	[Fact]
	public void G30_GiftsLoadAfterAConnectAndThePanelsGiftButtonSends()
	{
		JsonObject server = Server(true, false);
		int[] kinds = { (int)GiftType.CASH, (int)GiftType.LIFE, (int)GiftType.MAGNET };
		for (int i = 0; i < 3; i++)
		{
			Row(server, "Gift", "g" + i, new JsonObject { ["Index"] = kinds[i] });
			Row(server, "GiftRelation", "r" + i, new JsonObject { ["From"] = Pointer("_User", "caio"), ["To"] = Pointer("_User", "me"), ["Gift"] = Pointer("Gift", "g" + i), ["Used"] = false });
		}
		ToMap(Account, server);
		Assert.False(GiftConnection.hasGifts);
		Tap("2k_coins_btn");
		Assert.True(Play.Until(() => Shows("DISCONNECT") && ShowsText("EARNED 2000 COINS")));
		Tap("close_btn");
		Assert.True(Play.Until(() => GiftConnection.hasGifts && !GiftConnection.isDownloading));
		Assert.Equal(3, GiftConnection.gifts.Count);
		Assert.True(ShowsText("3"));

		Tap("presente_facebook", 0);
		Assert.True(Play.Until(() => ShowsText("Gifts sent!") && !ShowsText("Sending gift")));
		Assert.Single(Rows("GiftRelation"), r => (string)r.Value["From"]["objectId"] == "me");
		Tap("close_btn");

		Tap("stage_gift_box");
		Assert.True(Play.Until(() => Count("friend_box") == 3));
		Play.Do("wait 1");
		Tap("friend_box", 2);
		Assert.True(Play.Until(() => Stash.powerUps.items.Contains(PowerUpsEnum.Magnet)));

		string folder = Application.persistentDataPath;
		Play.Start(null, folder);
		Assert.True(Play.Until(() => Shows("play_btn_enus"), 40f));
		Play.Do("wait 1");
		Tap("play_btn_enus");
		Assert.True(Play.Until(() => Application.loadedLevelName == "MapScene" && Shows("presente_facebook") && GiftConnection.hasGifts, 40f));
		Assert.Contains(PowerUpsEnum.Magnet, Stash.powerUps.items);
		Assert.Equal(2, GiftConnection.gifts.Count);

		int rows = Rows("GiftRelation").Count;
		Tap("presente_facebook", 0);
		Assert.True(Play.Until(() => Shows("close_btn") && !ShowsText("Sending gift")));
		Assert.Equal(rows, Rows("GiftRelation").Count);
		Tap("close_btn");

		Tap("LAYOUT_LAYER2 button \"facebook_titulo_holder\"");
		Assert.True(Play.Until(() => Application.loadedLevelName == "MapScene" && Shows("2k_coins_btn")));
		Assert.Empty(GiftConnection.gifts);
		Tap("stage_gift_box");
		Assert.True(Play.Until(() => ShowsText("you have to sign in")));
		Assert.Empty(EngineHost.Exceptions);
	}

	// G31: the server is ahead, so connecting merges and reloads the Map; leaving the power-up screen
	// (a scene change that asks for it) saves and uploads; a second device then gets the merged row.
	[Fact]
	public void G31_ConnectMergesReloadsAndASavingSceneChangeUploads()
	{
		JsonObject server = Server(true, false);
		Row(server, "Progress", "pme", Progress(Pad(900, 900, 900), Pad(1, 2, 3), 7000, 10, new[] { 0, 2, 0, 0, 0, 0 }, new[] { 1 }, new bool[19], 1, 1, 0));
		ToMap(Account, server, () =>
		{
			Prefs.SetInt("stashVersion", 3);
			Prefs.SetInt("coins", 50);
			Prefs.SetInt("Level0Score", 100);
			Prefs.SetInt("Level0Stars", 3);
			Prefs.SetInt("_progress", 1);
		});
		Tap("\"2k_coins_btn\"");
		Assert.True(Play.Until(() => Application.loadedLevelName == "LoadingScene"));
		Assert.True(Play.Until(() => Application.loadedLevelName == "MapScene" && Shows("Bia") && Shows("DISCONNECT")));
		Assert.Equal(new[] { 900, 900, 900, 0 }, Enumerable.Range(0, 4).Select(Prefs.GetLevelScore).ToArray());
		Assert.Equal(new[] { 3, 2, 3 }, Enumerable.Range(0, 3).Select(Prefs.GetLevelStars).ToArray());
		Assert.Equal(7000, Prefs.GetTotalCoins());
		Assert.Equal(3, Prefs.GetProgress());

		Tap("\"stage_spot\"", 3);
		Assert.True(Play.Until(() => Application.loadedLevelName == "GameScene" && Shows("return_mainmenu_btn")));
		Play.Do("wait 1");
		Tap("\"return_mainmenu_btn\"");
		Assert.True(Play.Until(() => Application.loadedLevelName == "MapScene" && MyProgress() != null && (int)MyProgress()["stashVersion"] > 10));
		Assert.Equal(3, (int)MyProgress()["stars"][0]);
		Assert.Equal(2700, (int)MyProgress()["highscore"]);
		string uploaded = File.ReadAllText(Path.Combine(Application.persistentDataPath, "parse-store.json"));
		Assert.Empty(EngineHost.Exceptions);

		// A second device with nothing on it connects and gets the uploaded row.
		JsonObject second = (JsonObject)JsonNode.Parse(uploaded);
		second["currentUser"] = null;
		ToMap(Account, second);
		Tap("\"2k_coins_btn\"");
		Assert.True(Play.Until(() => Application.loadedLevelName == "LoadingScene"));
		Assert.True(Play.Until(() => Application.loadedLevelName == "MapScene" && Shows("DISCONNECT")));
		Assert.Equal(new[] { 3, 2, 3 }, Enumerable.Range(0, 3).Select(Prefs.GetLevelStars).ToArray());
		Assert.Equal(7000, Prefs.GetTotalCoins());
		Assert.Empty(EngineHost.Exceptions);
	}

	// 100 levels: the given values, then zeros.
	static int[] Pad(params int[] pValues)
	{
		return pValues.Concat(new int[100 - pValues.Length]).ToArray();
	}

	// The merge rules: scores, stars, world and keys take the higher value; coins, upgrades and stash come
	// whole from the side with the newer stashVersion; grabbed gifts are OR-ed; with the same progress on
	// both sides the Map is not reloaded. (Ana alone: no friends, so the friend count leaves keys alone.)
	[Fact]
	public void MergeTakesTheHigherValuesAndTheNewerStash()
	{
		bool[] serverGifts = new bool[19];
		serverGifts[1] = true;
		JsonObject row = Progress(Pad(80, 200, 0), Pad(2, 1, 0), 7000, 10, new[] { 0, 2, 0, 0, 0, 0 }, new[] { 1 }, serverGifts, 1, 2, 2);
		foreach (int localStash in new[] { 3, 12 })
		{
			JsonObject server = Server(true, false);
			Row(server, "Progress", "pme", (JsonObject)row.DeepClone());
			ToMap("{\"id\":\"100\",\"first_name\":\"Ana\",\"friends\":[]}", server, () =>
			{
				// The device's own progress, as the game keeps it (PlayerPrefsManager's keys).
				foreach (var key in new[] { ("stashVersion", localStash), ("coins", 50), ("Level0Score", 100), ("Level2Score", 50), ("_progress", 3),
					("Level0Stars", 1), ("Level2Stars", 3), ("Skate", 4), ("_worldProgress", 2), ("EarnedKeys", 3), ("UsedKeys", 1) })
					Prefs.SetInt(key.Item1, key.Item2);
				PlayerPrefsX.SetIntArray("PowerUps", new[] { 2 });
				PlayerPrefsX.SetBoolArray("GrabbedGifts", new[] { true }.Concat(new bool[18]).ToArray());
			});
			bool merged = false;
			PlayerProgressSync.OnMergeCompleted += () => merged = true;
			Tap("\"2k_coins_btn\"");
			Assert.True(Play.Until(() => merged));
			Assert.False(Play.Until(() => Application.loadedLevelName != "MapScene", 3f));

			Assert.Equal(new[] { 100, 200, 50 }, Enumerable.Range(0, 3).Select(Prefs.GetLevelScore).ToArray());
			Assert.Equal(new[] { 2, 1, 3 }, Enumerable.Range(0, 3).Select(Prefs.GetLevelStars).ToArray());
			Assert.Equal(2, Prefs.GetWorldProgress());
			Assert.Equal(new[] { 3, 2 }, new[] { Prefs.GetEarnedKeys(), Prefs.GetUsedKeys() });
			Assert.Equal(new[] { true, true, false }, Prefs.GetGrabbedGifts().Take(3).ToArray());
			if (localStash < 10)
			{
				Assert.Equal(7000, Prefs.GetTotalCoins());
				Assert.Equal(new[] { 0, 2, 0 }, Prefs.GetUpgradeLevels().Take(3).ToArray());
				Assert.Equal(new[] { 1 }, Prefs.GetStash());
				Assert.Equal(10, Prefs.GetStashVersion());
			}
			else
			{
				Assert.Equal(50 + 2000, Prefs.GetTotalCoins());
				Assert.Equal(4, Prefs.GetUpgradeLevel(PowerUpsEnum.Skate));
				Assert.Equal(new[] { 2 }, Prefs.GetStash());
			}
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// The bonus comes with the first connect only: after a disconnect the same account connects without it
	// and keeps the coins it uploaded.
	[Fact]
	public void TheFirstConnectOnlyGivesTheBonus()
	{
		ToMap(Account, Server(true, false));
		Tap("\"2k_coins_btn\"");
		Assert.True(Play.Until(() => Shows("DISCONNECT") && ShowsText("EARNED 2000 COINS")));
		Assert.Equal(2000, Prefs.GetTotalCoins());
		Tap("\"close_btn\"");
		Play.Do("wait 1");
		Tap("LAYOUT_LAYER2 button \"facebook_titulo_holder\"");
		Assert.True(Play.Until(() => Application.loadedLevelName == "LoadingScene"));
		Assert.True(Play.Until(() => Application.loadedLevelName == "MapScene" && ShowsText("CONNECT WITH FACEBOOK")));
		Assert.False(ShowsText("2000 COINS"));
		Assert.Equal(0, Prefs.GetTotalCoins());

		Tap("\"2k_coins_btn\"");
		Assert.True(Play.Until(() => Shows("DISCONNECT") && Prefs.activePlayer == "100"));
		Play.Do("wait 2");
		Assert.False(ShowsText("EARNED 2000 COINS"));
		Assert.Equal(2000, Prefs.GetTotalCoins());
		Assert.Empty(EngineHost.Exceptions);
	}

	// G29 in a run: connect from the pause screen; the ranking is by this level's scores.
	[Fact]
	public void G29_ConnectFromThePauseScreenRanksByTheLevel()
	{
		ToMap(Account, Server());
		Tap("\"stage_spot\"", 0);
		Assert.True(Play.Until(() => Application.loadedLevelName == "GameScene" && Shows("jogar_btn_eng")));
		Play.Do("wait 1");
		Tap("\"jogar_btn_eng\"");
		Assert.True(Play.Until(() => Shows("continue_esc_btn")));
		Play.Do("wait 2");
		Tap("\"continue_esc_btn\"");
		Play.Do("wait 2", "key Escape");
		Assert.True(Play.Until(() => Shows("2k_coins_btn") && ShowsText("LEVEL 01")));
		Tap("\"2k_coins_btn\"");
		Assert.True(Play.Until(() => Shows("Bia") && ShowsText("NOT PLAYED")));
		var scores = Play.Screen().Where(l => l.StartsWith("FACEBOOK_FENNOTRO_KIDS_22_GAME_SCOREFONT text")).OrderByDescending(l => Rect(l).y).Select(l => l.Split('"')[1]);
		Assert.Equal(new[] { "001000", "000500", "000500", "NOT PLAYED" }, scores.ToArray());
		Assert.Equal("100", Prefs.activePlayer);
		Assert.Empty(EngineHost.Exceptions);
	}
}

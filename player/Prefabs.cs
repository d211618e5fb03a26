// The prefabs the scenes reference and Resources.Load finds: the persistent objects, the
// remote-connection object, and a chunk per ChunkList name made from ChunkList's own counts.
using System.Collections.Generic;
using UnityEngine;

static class Prefabs
{
	internal static GameObject sceneChanger;
	internal static GameObject soundPlayer;
	internal static GameObject remoteConnection;

	internal static void Register()
	{
		sceneChanger = NewPrefab("SceneChanger");
		sceneChanger.AddComponent<SceneChanger>();

		soundPlayer = NewPrefab("PersistentSoundPlayer");
		FillSoundPlayer(soundPlayer);

		remoteConnection = NewPrefab("RemoteConnection");
		remoteConnection.AddComponent<RemoteConnection>();   // RequireComponent adds ParseInitializeBehaviour and FaceParseConnection

		ChunkList.Init();
		HashSet<string> done = new HashSet<string>();
		foreach (List<ChunkListItemInfo> list in new List<ChunkListItemInfo>[] { ChunkList.Easy, ChunkList.Medium, ChunkList.Hard, ChunkList.Tutorial })
		{
			foreach (ChunkListItemInfo item in list)
			{
				if (done.Add(item.id)) EngineHost.RegisterPrefab("Chunks/" + item.id, MakeChunk(item));
			}
		}
	}

	// Made a prefab before its components are added, so none of them wakes.
	static GameObject NewPrefab(string name)
	{
		return EngineHost.MakePrefab(new GameObject(name));
	}

	// Music player: source 0 plays the menu and game tracks, source 1 the map track.
	internal static void FillSoundPlayer(GameObject go)
	{
		foreach (string name in new string[] { "MusicSource", "MapMusicSource" })
		{
			AudioSource source = SceneBuilders.Child(go, name).AddComponent<AudioSource>();
			source.playOnAwake = false;
		}
		PersistentSoundPlayer player = go.AddComponent<PersistentSoundPlayer>();
		player.menuSound = Clip("menuSound");
		player.mapSound = Clip("mapSound");
		player.gameSound = Clip("gameSound");
	}

	// A silent clip of one second named after the sound it stands for.
	internal static AudioClip Clip(string name)
	{
		return new AudioClip(name, 44100);
	}

	#region Chunks
	// The chunk's coins and big coins in a row and a clock, plus the one object its name says it holds.
	static GameObject MakeChunk(ChunkListItemInfo item)
	{
		GameObject go = NewPrefab(item.id);
		Chunk chunk = go.AddComponent<Chunk>();
		chunk.baseCoins = new Coin[item.maxCoins];
		chunk.baseBigCoins = new Coin[item.maxBigCoins];
		float x = 0.5f;
		for (int i = 0; i < item.maxCoins; i++, x += 1f)
			chunk.baseCoins[i] = MakeCoin(go, "Coin", new Vector3(x, -3f, 0f), false);
		for (int i = 0; i < item.maxBigCoins; i++, x += 1.5f)
			chunk.baseBigCoins[i] = MakeCoin(go, "BigCoin", new Vector3(x, -1.5f, 0f), true);
		chunk.baseClocks = new Clock[] { MakeClock(go, new Vector3(x, -3f, 0f)) };   // Chunk shows it in timed runs only
		x += 1.5f;

		string id = item.id;
		if (id.StartsWith("Break"))
		{
			Obstacle vase = MakeObstacle(go, "BreakableObstacle", "BreakableObstacle", new Vector3(x, -3f, 0f), Vector3.one);
			vase.obstacleName = "vaso";
		}
		else if (id.StartsWith("Fan"))
		{
			Obstacle fan = MakeObstacle(go, "Fan", "Fan", new Vector3(x, -2f, 0f), new Vector3(1f, 3f, 1f));
			fan.gameObject.AddComponent<Fan>().fanForce = 8f;
		}
		else if (id.StartsWith("Spring"))
		{
			Obstacle spring = MakeObstacle(go, "Jumper", "Jumper", new Vector3(x, -3.25f, 0f), new Vector3(1f, 0.5f, 1f));
			spring.obstacleName = "mola";
		}
		else if (id.StartsWith("Zip"))
		{
			// thick enough that the rider, hung 1.15 below its centre (Zipline.Update), stays on it
			Obstacle line = MakeObstacle(go, "Zipline", "Untagged", new Vector3(x + 3f, 1f, 0f), new Vector3(6f, 0.5f, 1f));
			line.gameObject.AddComponent<Zipline>();
		}
		else if (id.StartsWith("Platform"))
		{
			Obstacle platform = MakeObstacle(go, "Platform", "Obstacle", new Vector3(x + 2f, -1f, 0f), new Vector3(4f, 0.5f, 1f));
			platform.isPlatform = true;
			platform.canWalkOver = true;
		}
		else if (id.StartsWith("TutorialChunkTrigger"))
			MakeTutorialTrigger(go, id.Substring("TutorialChunkTrigger".Length), TutorialPauseAction.JUMP, TutorialMessageAction.NONE, x);
		foreach (var t in tutorialTriggers)
		{
			if (t.chunk != id) continue;
			MakeTutorialTrigger(go, t.what, t.resume, t.message, x);
			x += 2f;   // a second one is met in the air, in the jump the first one asks for
		}
		return go;
	}

	// Placeholder data, not the game's: the triggers the tutorial chunks of levels 1-3 hold, in order.
	static readonly (string chunk, string what, TutorialPauseAction resume, TutorialMessageAction message)[] tutorialTriggers =
	{
		("NewTutorialChunk01", "Jump", TutorialPauseAction.JUMP, TutorialMessageAction.NONE),
		("NewTutorialChunk02", "JumpHold", TutorialPauseAction.JUMP, TutorialMessageAction.NONE),
		("NewTutorialChunk03", "Slide", TutorialPauseAction.JUMP, TutorialMessageAction.NONE),
		("NewTutorialChunk05", "Pause", TutorialPauseAction.JUMP, TutorialMessageAction.NONE),
		("NewTutorialChunk05", "Pause", TutorialPauseAction.HOVER, TutorialMessageAction.HOVER),
		("NewTutorialChunk06", "Pause", TutorialPauseAction.DASH, TutorialMessageAction.DASH),
		("NewTutorialChunk07", "Pause", TutorialPauseAction.JUMP, TutorialMessageAction.NONE),
		("NewTutorialChunk07", "Pause", TutorialPauseAction.DASH, TutorialMessageAction.ROLL),
	};

	// A trigger tagged Tutorial<what>, Jump, JumpHold, Slide or Pause; a pause waits for resume and shows message.
	static void MakeTutorialTrigger(GameObject chunk, string what, TutorialPauseAction resume, TutorialMessageAction message, float x)
	{
		GameObject trigger = SceneBuilders.Child(chunk, "Tutorial" + what);
		trigger.tag = "Tutorial" + what;
		trigger.transform.localPosition = new Vector3(x, -3f, 0f);
		trigger.transform.localScale = new Vector3(1f, 10f, 1f);
		trigger.AddComponent<BoxCollider>();
		TutorialTrigger t = trigger.AddComponent<TutorialTrigger>();
		t.resumeAction = resume;
		t.messageAction = message;
	}

	static Coin MakeCoin(GameObject chunk, string name, Vector3 position, bool big)
	{
		GameObject go = SceneBuilders.Child(chunk, name);
		go.tag = "Coin";
		go.transform.localPosition = position;
		go.transform.localScale = big ? new Vector3(1.5f, 1.5f, 1f) : new Vector3(0.6f, 0.6f, 1f);
		go.AddComponent<BoxCollider>();
		go.AddComponent<MeshRenderer>();
		go.AddComponent<GUIObjectProjection>();
		Coin coin = go.AddComponent<Coin>();
		coin.bigCoin = big;
		return coin;
	}

	static Clock MakeClock(GameObject chunk, Vector3 position)
	{
		GameObject go = SceneBuilders.Child(chunk, "Clock");
		go.tag = "Clock";
		go.transform.localPosition = position;
		go.AddComponent<BoxCollider>();
		go.AddComponent<MeshRenderer>();
		go.AddComponent<GUIObjectProjection>();
		return go.AddComponent<Clock>();
	}

	static Obstacle MakeObstacle(GameObject chunk, string name, string tag, Vector3 position, Vector3 scale)
	{
		GameObject go = SceneBuilders.Child(chunk, name);
		go.tag = tag;
		go.transform.localPosition = position;
		go.transform.localScale = scale;
		go.AddComponent<BoxCollider>();
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<Obstacle>();    // RequireComponent adds the GUIObjectProjection
	}
	#endregion
}

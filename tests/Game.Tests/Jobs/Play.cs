using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

// Starts the game the way the player does (its scene builders, a fresh data folder) and drives it
// with the player's own commands.
public static class Play
{
	// A fresh data folder; pPrefs are written to PlayerPrefs before the first scene loads.
	public static string Start(Action pPrefs = null)
	{
		EngineHost.Reset();
		Holoville.HOTween.HOTween.Kill();
		// A new process: MainThread makes its helper object again.
		typeof(MainThread).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		EngineHost.SetDataPath(folder);
		if (pPrefs != null)
		{
			pPrefs();
			PlayerPrefs.Save();
		}
		SceneBuilders.Register();
		EngineHost.LoadFirstScene();
		return folder;
	}

	public static void Do(params string[] pCommands)
	{
		foreach (string command in pCommands) Program.Command(command);
	}

	// Runs frames until pDone holds or pSeconds of game time pass; returns whether it held.
	public static bool Until(Func<bool> pDone, float pSeconds = 30f)
	{
		for (int frames = (int)(pSeconds * 60); frames > 0; frames--)
		{
			if (pDone()) return true;
			EngineHost.Step();
		}
		return pDone();
	}

	public static List<string> Screen()
	{
		return ScreenDump.Lines();
	}
}

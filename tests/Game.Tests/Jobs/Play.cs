using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

// Starts the game the way the player does (its scene builders, a fresh data folder) and drives it
// with the player's own commands.
public static class Play
{
	// The game's static fields as a new process has them, read before any test runs. The stand-ins
	// keep theirs: they are the world outside the process (store, notifications, sign-in, server).
	static readonly List<KeyValuePair<FieldInfo, object>> statics = new List<KeyValuePair<FieldInfo, object>>();

	[ModuleInitializer]
	internal static void ReadStatics()
	{
		foreach (Type type in typeof(GUIManager).Assembly.GetTypes())
		{
			if (type.ContainsGenericParameters || type.IsDefined(typeof(CompilerGeneratedAttribute), false)) continue;
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!field.IsLiteral && !field.IsInitOnly) statics.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
		}
	}

	static object Copy(object pValue)
	{
		if (pValue is Array) return ((Array)pValue).Clone();
		if (pValue is ICollection && pValue.GetType().IsGenericType) return Activator.CreateInstance(pValue.GetType(), pValue);
		return pValue;
	}

	// A start in a new process: on a fresh data folder, or on pFolder (a second run).
	// pPrefs are written to PlayerPrefs before the first scene loads.
	public static string Start(Action pPrefs = null, string pFolder = null)
	{
		EngineHost.Reset();
		Holoville.HOTween.HOTween.Kill();
		foreach (KeyValuePair<FieldInfo, object> field in statics) field.Key.SetValue(null, Copy(field.Value));
		string folder = pFolder ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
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

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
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

	#region Screen
	// pPart as it is when it holds a quote (a sheet, kind or text part), else the name in quotes, so a
	// bare name matches whole.
	static string Part(string pPart)
	{
		return pPart.Contains("\"") ? pPart : "\"" + pPart + "\"";
	}

	public static bool Shows(string pPart)
	{
		return Screen().Any(l => l.Contains(Part(pPart)));
	}

	public static bool ShowsText(string pText)
	{
		return Screen().Any(l => l.Contains(" text \"") && l.ToUpperInvariant().Contains(pText.ToUpperInvariant().Replace("\n", "\\N")));
	}

	public static int Count(string pPart)
	{
		return Screen().Count(l => l.Contains(Part(pPart)));
	}

	// Taps the pIndex-th visible element whose line holds pPart, where it is on top (placeholder art
	// makes many buttons overlap).
	public static void Tap(string pPart, int pIndex = 0)
	{
		string line = Screen().Where(l => l.Contains(Part(pPart))).ElementAt(pIndex);
		string name = line.Split('"')[1];
		Rect r = Rect(line);
		Vector2 point = new Vector2(r.x + r.width / 2, r.y + r.height / 2);
		for (int i = 1; i < 10; i++)
			for (int j = 1; j < 10; j++)
			{
				Vector2 p = new Vector2(r.x + r.width * i / 10f, r.y + r.height * j / 10f);
				GUIButton top = GUIManager.instance.GetObjectOnTouch(p, GUIEnums.CallbackType.BEGAN);
				if (top != null && top.normalState.name == name && Mathf.Abs(top.normalState.xTotal - r.x) < 1f)
				{
					point = p;
					i = j = 10;
				}
			}
		Do(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", point.x, point.y));
	}

	public static Rect Rect(string pLine)
	{
		return new Rect(Field(pLine, "x"), Field(pLine, "y"), Field(pLine, "w"), Field(pLine, "h"));
	}

	public static float Field(string pLine, string pName)
	{
		string part = pLine.Split(' ').First(p => p.StartsWith(pName + "="));
		return float.Parse(part.Substring(pName.Length + 1), CultureInfo.InvariantCulture);
	}
	#endregion

	// What pDo prints (the audio stand-in prints "Sound: play <clip>", FB.AppRequest the request).
	public static string Printed(Action pDo)
	{
		TextWriter was = Console.Out;
		StringWriter sw = new StringWriter();
		Console.SetOut(sw);
		try { pDo(); }
		finally { Console.SetOut(was); }
		return sw.ToString();
	}

	// The store's product id, as IAPManager holds it.
	public static string Sku(ProductsEnum pProduct)
	{
		object products = typeof(IAPManager).GetField("products", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(IAPManager.instance);
		return ((Dictionary<ProductsEnum, InsaneIAPProduct>)products)[pProduct].productId;
	}
}

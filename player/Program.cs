// The start: sets the data folder, registers the scenes, loads scene 0 and turns typed commands into
// frames and input (see README, "Start").
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	static float mouseX, mouseY;

	public static int Main(string[] args)
	{
		string dataPath = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "data");
		Directory.CreateDirectory(dataPath);
		EngineHost.SetDataPath(Path.GetFullPath(dataPath));
		SceneBuilders.Register();
		EngineHost.LoadFirstScene();

		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit") break;
			try
			{
				Command(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("command failed: " + line + ": " + e);
			}
		}
		return 0;
	}

	// One typed command (README, "Start"); the tests drive the game through this too.
	public static void Command(string line)
	{
		string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#")) return;
		switch (a[0])
		{
			case "wait":
				EngineHost.Run(Number(a[1]));
				break;
			case "tap":
				mouseX = Number(a[1]); mouseY = Number(a[2]);
				EngineHost.SetMouse(mouseX, mouseY, true);
				EngineHost.Step();
				EngineHost.SetMouse(mouseX, mouseY, false);
				EngineHost.Step();
				break;
			case "down":
				mouseX = Number(a[1]); mouseY = Number(a[2]);
				EngineHost.SetMouse(mouseX, mouseY, true);
				EngineHost.Step();
				break;
			case "up":
				EngineHost.SetMouse(mouseX, mouseY, false);
				EngineHost.Step();
				break;
			case "key":
				EngineHost.SetKey(Key(a[1]), true);
				EngineHost.Step();
				EngineHost.SetKey(Key(a[1]), false);
				EngineHost.Step();
				break;
			case "hold":
				EngineHost.SetKey(Key(a[1]), true);
				EngineHost.Run(Number(a[2]));
				EngineHost.SetKey(Key(a[1]), false);
				EngineHost.Step();
				break;
			case "background":
				EngineHost.SendApplicationPause(true);
				EngineHost.Step();
				EngineHost.SendApplicationPause(false);
				EngineHost.Step();
				break;
			case "screen":
				foreach (string l in ScreenDump.Lines()) Console.WriteLine(l);
				break;
			default:
				Console.WriteLine("unknown command: " + a[0]);
				break;
		}
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static KeyCode Key(string name)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}
}

// Stand-in for the Unity engine (UnityEngine): Application (level loading, data path, quit), Screen, Time, Debug, SystemInfo, QualitySettings.
using System;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum SystemLanguage
	{
		English,
		Portuguese
	}

	public static class Application
	{
		internal static string s_PersistentDataPath = "";
		internal static string s_LoadedLevelName = "";
		internal static bool s_IsLoadingLevel;
		internal static bool s_QuitRequested;

		internal static void Reset()
		{
			s_LoadedLevelName = "";
			s_IsLoadingLevel = false;
			s_QuitRequested = false;
			targetFrameRate = -1;
		}

		public static string persistentDataPath { get { return s_PersistentDataPath; } }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static bool isLoadingLevel { get { return s_IsLoadingLevel; } }
		/// <summary>
		/// Fixed here, whereas in Unity isEditor is true inside the editor and isPlaying is false
		/// in edit mode.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		// Online, so the code reaches the local stand-ins (billing, Facebook, Parse); WWW to http still fails.
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaCarrierDataNetwork; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static int targetFrameRate = -1;

		// The level is loaded at the end of the frame.
		public static void LoadLevel(int index) { LoadLevelAsync(index); }

		public static AsyncOperation LoadLevelAsync(int index)
		{
			AsyncOperation op = new AsyncOperation();
			Runtime.pendingLevel = index;
			Runtime.pendingLoad = op;
			s_IsLoadingLevel = true;
			return op;
		}

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		/// <summary>
		/// Unity closes the player, while this stub only records the request and prints a line.
		/// </summary>
		public static void Quit()
		{
			s_QuitRequested = true;
			Console.WriteLine("Application: quit");
		}
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	// Fixed step of 1/60 s per frame, so runs repeat.
	public static class Time
	{
		internal static float s_Time;
		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return 1f / 60f; } }
		public static float fixedDeltaTime { get { return 1f / 60f; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in"; } }
		public static string deviceUniqueIdentifier { get { return "standin-device-0001"; } }
		public static string graphicsDeviceVersion { get { return "None"; } }
		public static int graphicsMemorySize { get { return 256; } }
		public static int graphicsShaderLevel { get { return 20; } }
		public static string operatingSystem { get { return "Stand-in OS"; } }
		public static int systemMemorySize { get { return 1024; } }
	}

	public static class QualitySettings
	{
		/// <summary>
		/// Empty here, unlike Unity, which switches to that quality level.
		/// </summary>
		public static void SetQualityLevel(int index) { }
	}
}

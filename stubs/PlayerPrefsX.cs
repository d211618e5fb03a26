// Replacement for PlayerPrefsX (bools and arrays on top of PlayerPrefs): a bool is stored as the int
// 1 or 0, an array as one string of comma-separated values (bools as 1/0), under the same key.
using System;
using System.Globalization;
using UnityEngine;

public static class PlayerPrefsX
{
	public static void SetBool(string name, bool value)
	{
		PlayerPrefs.SetInt(name, value ? 1 : 0);
	}

	public static bool GetBool(string name)
	{
		return PlayerPrefs.GetInt(name, 0) == 1;
	}

	public static void SetIntArray(string key, int[] intArray)
	{
		PlayerPrefs.SetString(key, string.Join(",", Array.ConvertAll(intArray, i => i.ToString(CultureInfo.InvariantCulture))));
	}

	// A key that was never set gives defaultSize slots of defaultValue.
	public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			int[] result = new int[defaultSize];
			for (int i = 0; i < defaultSize; i++)
				result[i] = defaultValue;
			return result;
		}
		string[] parts = Split(PlayerPrefs.GetString(key, string.Empty));
		return Array.ConvertAll(parts, s => int.Parse(s, CultureInfo.InvariantCulture));
	}

	public static void SetBoolArray(string key, bool[] boolArray)
	{
		PlayerPrefs.SetString(key, string.Join(",", Array.ConvertAll(boolArray, b => b ? "1" : "0")));
	}

	// A key that was never set gives defaultSize slots of defaultValue.
	public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			bool[] result = new bool[defaultSize];
			for (int i = 0; i < defaultSize; i++)
				result[i] = defaultValue;
			return result;
		}
		string[] parts = Split(PlayerPrefs.GetString(key, string.Empty));
		return Array.ConvertAll(parts, s => s == "1");
	}

	static string[] Split(string stored)
	{
		return stored.Length == 0 ? new string[0] : stored.Split(',');
	}
}

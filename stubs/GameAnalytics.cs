// Stand-in for GameAnalytics (GA, GA_Design, GA_Business, GA_Error, GA_Settings): each event it is
// given is kept in GA.events and printed as one log line, e.g. "GA design event: X 1".
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class GA
{
	public static readonly GA_API API = new GA_API();

	public static readonly GA_Settings SettingsGA = new GA_Settings();

	// Every line printed so far, oldest first.
	public static readonly List<string> events = new List<string>();

	internal static void Record(string line)
	{
		events.Add(line);
		Debug.Log(line);
	}

	public class GA_API
	{
		public readonly GA_Design Design = new GA_Design();
		public readonly GA_Business Business = new GA_Business();
		public readonly GA_Error Error = new GA_Error();
	}
}

public class GA_Design
{
	public void NewEvent(string eventName)
	{
		GA.Record("GA design event: " + eventName);
	}

	public void NewEvent(string eventName, float eventValue)
	{
		GA.Record("GA design event: " + eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture));
	}
}

public class GA_Business
{
	public void NewEvent(string eventName, string currency, int amount)
	{
		GA.Record("GA business event: " + eventName + " " + currency + " " + amount);
	}
}

public class GA_Error
{
	public enum SeverityType
	{
		error
	}

	public void NewEvent(SeverityType severity, string message)
	{
		GA.Record("GA error event: " + severity + " " + message);
	}
}

public class GA_Settings
{
	public void SetCustomArea(string customArea)
	{
		GA.Record("GA custom area: " + customArea);
	}
}

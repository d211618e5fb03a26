/*
 * Forwards log messages to Unity's console and defines a LogData record whose file and group
 * setters add each new value once to shared static lists. Assigning a stack trace derives the file
 * name from it. Warning, error and exception messages are padded with blank lines before output.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;

public class Insane
{
	public enum LogLevel {INFO, WARNING, ERROR }
	
	
	public class LogData
	{
		static List<string> _groups;
		/// <summary>
		/// Created on first access; holds each distinct group name assigned to any LogData
		/// instance.
		/// </summary>
		public static List<string> groups {get{if (_groups == null) _groups = new List<string>(); return _groups;}}

		static List<string> _files;
		public static List<string> files {get{if (_files == null) _files = new List<string>(); return _files;}}
		
		public LogLevel level;
		public DateTime time {get; internal set;}
		public Color color {get; internal set;}

		public string _file;
		public string file {
			get { return _file; }
			set {
				lock (keylock) {
					if (!files.Contains(value))
						files.Add(value);
					_file = value;
				}
			}
		}

		public string _group;
		public string group { 
			get { return _group; }
			set {
				lock (keylock) {
					if (!groups.Contains(value))
						groups.Add(value);
					_group = value;
				}
			}
		}

		public string text {get; internal set;}
		
		public StackTrace _stackTrace;
		public StackTrace stackTrace {
			get { return _stackTrace; }
			set {
				lock (keylock) {
					// Frame 1 is one step up the stack from frame 0; if it or its file name is
					// missing, file keeps its previous value.
					StackFrame frame = value.GetFrame(1);
					string fn = frame != null ? frame.GetFileName() : null;
					if (fn != null)
						file = fn.Substring(fn.LastIndexOf('\\')+1);
					_stackTrace = value;
				}
			}
		}

		private readonly UnityEngine.Object keylock	= new UnityEngine.Object();
	}
	
	static List<LogData> _data;
	public static List<LogData> data {get { if (_data == null) {_data = new List<LogData>();} return _data; }}
	protected readonly static UnityEngine.Object insaneLock	= new UnityEngine.Object ();
	
	public static void Log (object info, string group = null)
	{
		UnityEngine.Debug.Log(info);
	}

	public static void LogWarning (object info, string group = null)
	{
		UnityEngine.Debug.LogWarning (string.Format("\n\n{0}\n", info));
	}

	public static void LogError (object info, string group = null)
	{
		UnityEngine.Debug.LogError (string.Format("\n\n{0}\n", info));
	}

	public static void LogException (object info, string group = null)
	{
		UnityEngine.Debug.LogError (string.Format("\n\n{0}\n", info));
	}
}

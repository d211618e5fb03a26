/*
 * Tracks which window levels are open and reports the highest one through OnLevelChanged, letting
 * a window open only when its level is not already held.
 */
using System;
using System.Collections.Generic;

public class WindowInfo {
	private static int maxOpenedLevel = 0;
	
	public delegate void LevelChanged(int level);

	public static event LevelChanged OnLevelChanged = (a) => {};

	private static Dictionary<int, bool> _windowLevelLock;
	public static Dictionary<int, bool> windowLevelLock {
		get {
			if (_windowLevelLock == null) {
				_windowLevelLock = new Dictionary<int, bool>();
			}
			return _windowLevelLock;
		}
	}

	private static void UpdateMaxLevel() {
		maxOpenedLevel = 0;
		// Only levels 0 to 3 count; with levels 0 and 2 open the result is 2, and it is 0 when
		// none are open.
		for (int i = 0; i < 4; i++) {
			if (_windowLevelLock.ContainsKey(i) && _windowLevelLock[i]) {
				maxOpenedLevel = i;
			}
		}
	}

	public static void RegisterWindowClose(int level) {
		windowLevelLock[level] = false;
		UpdateMaxLevel();
		OnLevelChanged(maxOpenedLevel);
	}

	public static bool OpenIfPossible(Action pWindowOpenMethod, int requiredLevel) {
		if (!windowLevelLock.ContainsKey(requiredLevel)) {
			windowLevelLock[requiredLevel] = false;
		}

		if (!windowLevelLock[requiredLevel]) {
			windowLevelLock[requiredLevel] = true;
			maxOpenedLevel++;
			pWindowOpenMethod();
			UpdateMaxLevel();
			OnLevelChanged(maxOpenedLevel);
		}

		// True both when this call opened the window and when the level was already open.
		return windowLevelLock[requiredLevel];
	}
}

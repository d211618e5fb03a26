/*
 * Holds the power-up list shared by all instances, stored in PlayerPrefsManager as an int array of
 * enum values; Restore reloads it and Save writes it back.
 */
using System;
using System.Collections.Generic;

public class PowerUpStash : IStashable {
	private static List<PowerUpsEnum> _items;

	public List<PowerUpsEnum> items{
		get{
			if (_items == null) {
				_items = new List<PowerUpsEnum>();
			}
			return _items;
		}
	}
	
	public void Initialize(int[] values) {
		// Clearing first makes Restore replace the shared list rather than append to it.
		items.Clear();
		for (int i=0; i<values.Length; i++) {
			 items.Add((PowerUpsEnum)values[i]);
		}
	}

	public void Restore() {
		Initialize(PlayerPrefsManager.instance.GetStash());
	}

	public void Save() {
		var intItems = new List<int>(items.Count);
		foreach(var powerUp in items) {
			intItems.Add((int)powerUp);
		}
		PlayerPrefsManager.instance.SetStash(intItems.ToArray());
	}
}

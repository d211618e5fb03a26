/*
 * Keeps the shared gift list and persists it through PlayerPrefsManager as type ids only, so every
 * restored gift gets amount 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GiftStash : IStashable {
	/// <summary>
	/// Static, so every GiftStash instance shares one list.
	/// </summary>
	private static List<Gift> _items;
	public List<Gift> items{
		get {
			if (_items == null) {
				_items = new List<Gift>();
			}
			return _items;
		}
	}

	public void Initialize(int[] giftList) {
		// Clearing first makes Restore replace the list rather than append to it.
		items.Clear();
		Debug.Log("Initializing Gifts: \"" + giftList.Length + "\"");
		foreach (int giftId in giftList) {
			items.Add(new Gift((GiftType)giftId,1));
		}
	}

	public void Restore() {
		Initialize(PlayerPrefsManager.instance.GetGifts());
	}

	public void Save() {
		var intList = new List<int>(items.Count);
		foreach (var gift in items) {
			intList.Add((int)gift.type);
		}
		PlayerPrefsManager.instance.SetGifts(intList.ToArray());
	}
}

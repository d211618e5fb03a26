/// <summary>
/// Gives lazily created gift and power-up stashes, each restored from PlayerPrefsManager on first
/// access; SaveAll writes both back.
/// </summary>
public class Stash {
	
	private static GiftStash _gifts;
	public static GiftStash gifts{
		get {
			if (_gifts == null) {
				_gifts = new GiftStash();
				_gifts.Restore();
			}
			return _gifts;
		}
	}

	private static PowerUpStash _powerUps;
	public static PowerUpStash powerUps{
		get {
			if (_powerUps == null) {
				_powerUps = new PowerUpStash();
				_powerUps.Restore();
			}
			return _powerUps;
		}
	}

	public static void SaveAll () {
		powerUps.Save();
		gifts.Save();
	}
}

/*
 * Represents one reward as a type plus amount, parsed from and written back to "TYPE:amount" text,
 * and applies itself by crediting coins, lives or a stashed power-up.
 */
using System;

public class Gift {
	public GiftType type;
	public int amount;

	public Gift(string serializedString) {
		string[] split = serializedString.Split(':');
		// Enum.Parse takes the name before the colon and int.Parse takes the text after it, so
		// ToString output round-trips through this constructor.
		type = (GiftType)Enum.Parse(typeof(GiftType),split[0]);
		amount = int.Parse(split[1]);
	}

	public Gift(GiftType type, int amount) {
		this.type = type;
		this.amount = amount;
	}

	public void ApplyGift() {
		switch(type) {
			case GiftType.CASH:
				GameCoinsManager.instance.AddCoins(amount);
				break;
			case GiftType.LIFE:
				GameLivesManager.instance.AddLife(amount);
				break;
			case GiftType.MAGNET:
				AddPowerUpToStash(PowerUpsEnum.Magnet);
				break;
			case GiftType.SKATE:
				AddPowerUpToStash(PowerUpsEnum.Skate);
				break;
			case GiftType.BULLET_TIME:
				AddPowerUpToStash(PowerUpsEnum.BulletTime);
				break;
			case GiftType.HEADSTART:
				AddPowerUpToStash(PowerUpsEnum.Headstart);
				break;
			default:

				break;
		}
	}

	/// <summary>
	/// Power-ups ignore amount; the stash holds at most three distinct entries and is saved only
	/// when one is added.
	/// </summary>
	private void AddPowerUpToStash(PowerUpsEnum type) {
		if (Stash.powerUps.items.Count < 3 && !Stash.powerUps.items.Contains(type)) {
			Stash.powerUps.items.Add(type);
			Stash.powerUps.Save();
		}
	}
	
	public override string ToString() {
		return string.Format("{0}:{1}", type.ToString(), amount.ToString());
	}
	
	public static Gift FromString(string serializedString) {
		return new Gift(serializedString);
	}

}

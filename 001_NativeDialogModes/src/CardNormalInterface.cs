/*
 * Builds the purchase part of a power-up card: a price box with a coin icon and cost text, and an
 * upgrade button, all added to the given container and placed from the given position. The cost
 * shown is the one for the power-up's current saved level. Below the level cap the button raises
 * OnUpgradeClick; at the cap it is greyed out, gets no click handler, and the price pieces are
 * hidden. Open pops the price box, coin and button in from zero scale, while Close disposes at
 * once.
 */
using Holoville.HOTween;

public class CardNormalInterface : IDisposableScreen {

	#region Properties
	/// <summary>
	/// Starts empty so UpgradeButtonClick needs no null check; Dispose resets it to drop every
	/// subscriber.
	/// </summary>
	public event System.Action OnUpgradeClick = delegate { };
	private GUIScrollObject container;

	private GUISprite priceBackground;
	private GUISprite coinIcon;
	private GUITextObject upgradeCostText;
	public GUIButton actionButton { get; set; }

	#endregion

	#region Methods

	public CardNormalInterface (PowerUpsEnum powerUp, GUIScrollObject pContainer, UnityEngine.Vector2 position)
	{
		container = pContainer;

		//price background and image
		priceBackground = GUIManager.instance.AddSprite (GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2, "box_contador_coins",
			new GUIValues (0, 0, 0, 0), new GUIValues (0, 97 * GUIHelpers.defaultScale, 0, 36 * GUIHelpers.defaultScale));
		priceBackground.drawLayer = 1;

		coinIcon = GUIManager.instance.AddSprite (GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2, "price_money_icon",
			new GUIValues (0, 0, 0, 0), new GUIValues (0, 22 * GUIHelpers.defaultScale, 0, 24 * GUIHelpers.defaultScale));
		coinIcon.drawLayer = 2;

		//Upgrade purchase button and associated price text
		string upgradePrice = PowerUpsLevelValues.UpgradeCostPerLevel [powerUp] [
				PlayerPrefsManager.instance.GetUpgradeLevels () [(int)powerUp]].ToString ();
		// upgradePrice is the cost-table entry for this power-up at its current saved level, so
		// level 2 reads the third cost.
		upgradeCostText = GUIManager.instance.AddText (GUISheetsEnum.FENNOTRO_24_MAP_SCENE_FONT_MASKED_LAYER2, upgradePrice,
			new GUIValues (0, 0, 0, 0));
		// The width becomes the measured text width and the height is kept, so the right alignment
		// below uses the real width.
		upgradeCostText.fieldDimensions = new GUIValues (0, upgradeCostText.textWidth, 0, upgradeCostText.fieldDimensions.y);
		upgradeCostText.fontScale = GUIHelpers.defaultScale;

		actionButton = GUIManager.instance.AddButton (GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2, Glossary.Get ("upgradeScreen_upgrade_button"),
			new GUIValues (0, 0, 0, 0), new GUIValues (0, 209f * GUIHelpers.defaultScale, 0, 64 * GUIHelpers.defaultScale));
		actionButton.controlGroup = GUIEnums.GUIControlGroups.MAP_SCENE_WINDOW_INTERFACE;
		actionButton.drawLayer = 1;
		// Only levels under LevelCap get a click handler. At the cap the button stays visible but
		// does nothing when clicked.
		if (PlayerPrefsManager.instance.GetUpgradeLevel (powerUp) < PowerUpsLevelValues.LevelCap) {
			actionButton.AddCallback (UpgradeButtonClick, GUIEnums.CallbackType.CLICK);
			GUIHelpers.instance.AddClickFeedbackToButton (actionButton, EnumSounds.CLICKIN_RELEASE_MAP);
		} else {
			//grayish-out to show it's cap
			actionButton.color = new UnityEngine.Color (0.75f, 0.75f, 0.75f, 0.25f);
			upgradeCostText.visible = false;
			coinIcon.visible = false;
			priceBackground.visible = false;
		}

		pContainer.AddChild (priceBackground);
		pContainer.AddChild (upgradeCostText);
		pContainer.AddChild (coinIcon);
		pContainer.AddChild (actionButton);
		priceBackground.x = position.x + actionButton.x + (actionButton.widthTotal / 2) - (priceBackground.widthTotal / 2);
		priceBackground.y = position.y + 40f * GUIHelpers.defaultScale;
		// Right-aligns the cost 10 scaled units inside the box's right edge; the coin sits 10 in
		// from the left and is centred vertically.
		upgradeCostText.x = priceBackground.x + priceBackground.widthTotal - upgradeCostText.textWidth - 10f * GUIHelpers.defaultScale;
		upgradeCostText.y = priceBackground.y + 5f * GUIHelpers.defaultScale;
		coinIcon.x = priceBackground.x + 10f * GUIHelpers.defaultScale;
		coinIcon.y = priceBackground.y + (priceBackground.heightTotal * 0.5f) - (coinIcon.heightTotal * 0.5f);

		actionButton.x = position.x;
		actionButton.y = position.y + 80f * GUIHelpers.defaultScale;
	}
	
	/// <summary>
	/// Disposes and removes the created sprites and texts
	/// from the container.
	/// </summary>
	public void Dispose ()
	{
		// Replacing the event with an empty delegate drops every subscriber added by callers.
		OnUpgradeClick = delegate { };
		
		// Each piece is detached from the container before the manager removes it, then nulled;
		// the null checks make a second Dispose do nothing.
		if (priceBackground != null) {
			container.RemoveChild (priceBackground);
			GUIManager.instance.RemoveSprite (priceBackground);
			priceBackground = null;
		}
		
		if (coinIcon != null) {
			container.RemoveChild (coinIcon);
			GUIManager.instance.RemoveSprite (coinIcon);
			coinIcon = null;
		}
		
		if (upgradeCostText != null) {
			container.RemoveChild (upgradeCostText);
			GUIManager.instance.RemoveText (upgradeCostText);
			upgradeCostText = null;
		}

		if (actionButton != null) {
			container.RemoveChild (actionButton);
			GUIManager.instance.RemoveButton (actionButton);
			actionButton = null;
		}

	}
	
	private void UpgradeButtonClick (GUIButton pButton, object pParams)
	{
		OnUpgradeClick ();
	}
	
	public void Open ()
	{		
		// All three start at zero scale and grow to defaultScale over 0.5 s; the cost text is not
		// animated.
		priceBackground.scale = actionButton.scale = coinIcon.scale = 0f;
		TweenParms parms = new TweenParms ().
			Prop ("scale", GUIHelpers.defaultScale).
			Ease (EaseType.EaseOutBack);
		
		HOTween.To (priceBackground, 0.5f, parms);
		HOTween.To (coinIcon, 0.5f, parms);
		HOTween.To (actionButton, 0.5f, parms);
	}

	public void Close ()
	{
		Dispose ();
	}
	#endregion
}

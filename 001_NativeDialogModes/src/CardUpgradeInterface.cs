/*
 * Builds and manages a card's in-progress upgrade panel: a progress bar, a countdown box, a finish
 * button and a price box showing the speed-up cost for the current level. The constructor creates
 * every element through GUIManager, attaches them to the shared scroll container and lays them out
 * from the given base position, in that order. The owner then feeds time into UpdateProgress and
 * listens to OnFinishClick, which the button raises. Close or Dispose detaches each element from
 * the container and removes it from GUIManager.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class CardUpgradeInterface : IDisposableScreen
{
	/// <summary>
	/// Both events start with an empty delegate, so raising them needs no null check even when
	/// nobody has subscribed.
	/// </summary>
	public event Action OnFinishClick = delegate {};
	public event Action OnUpgradeComplete = delegate {};
	
	public GUIButton actionButton { get;set; }
	
	/// <summary>
	/// A new id for each instance, used in Dispose to kill the HOTween tweens registered under it.
	/// </summary>
	private string guid;
	/// <summary>
	/// Coins shown in the price box. The value is read once in the constructor, so it stays fixed
	/// for the life of the panel.
	/// </summary>
	private int speedUpCost;
	
	private GUIScrollObject container;
	private GUISprite barBackground;
	private GUISprite barProgress;
	
	private GUISprite timerBackground;
	private GUITextObject timerText;
	
	private GUITextObject priceText;
	private GUISprite priceBackground;
	private GUISprite priceIcon;
	
	/// <summary>
	/// Anchor point for every element that UpdatePositions places.
	/// </summary>
	private Vector2 basePosition;
	
	public CardUpgradeInterface(int pPowerUpLevel, 
	                            GUIScrollObject pContainer,
	                            Vector2 pBasePosition)
	{
		container = pContainer;
		basePosition = pBasePosition;
		guid = Guid.NewGuid().ToString();
		
		// The level indexes the per-level cost table directly, so it must lie within that table's
		// bounds.
		speedUpCost = PowerUpsLevelValues.UpgradeSpeedUpCostPerLevel[pPowerUpLevel];

		// The order matters: elements must exist before they are added to the container, and the
		// layout reads their measured widthTotal, heightTotal and textWidth.
		InitializeSprites();
		AddSpritesToContainer();
		UpdatePositions();
	}
	
	public void Dispose()
	{
		Debug.Log("Disposing UpgradeInterface");
		
		// Stops any tween registered under this instance's id before its targets are removed.
		HOTween.Kill(guid);
		
		// Each element is detached from the container, removed from GUIManager and nulled. The
		// null checks make a second call skip whatever is already gone.
		if (barBackground != null)
		{
			container.RemoveChild(barBackground);
			GUIManager.instance.RemoveSprite(barBackground);
			barBackground = null;
		}
		
		if (barProgress != null)
		{
			container.RemoveChild(barProgress);
			GUIManager.instance.RemoveSprite(barProgress);
			barProgress = null;
		}
		
		if (timerBackground != null)
		{
			container.RemoveChild(timerBackground);
			GUIManager.instance.RemoveSprite(timerBackground);
			timerBackground = null;
		}
		
		if (timerText != null)
		{
			container.RemoveChild(timerText);
			GUIManager.instance.RemoveText(timerText);
			timerText = null;
		}
		
		if (priceIcon != null)
		{
			container.RemoveChild(priceIcon);
			GUIManager.instance.RemoveSprite(priceIcon);
			priceIcon = null;
		}
		
		if (actionButton != null)
		{
			container.RemoveChild(actionButton);
			GUIManager.instance.RemoveButton(actionButton);
			actionButton = null;
		}
		
		if (priceText != null)
		{
			container.RemoveChild(priceText);
			GUIManager.instance.RemoveText(priceText);
			priceText = null;
		}
		
		if (priceBackground != null)
		{
			container.RemoveChild(priceBackground);
			GUIManager.instance.RemoveSprite(priceBackground);
			priceBackground = null;
		}
		
		Debug.Log("Disposed");
	}
	
	private void InitializeSprites()
	{
		/* Bar Background */
		barBackground = GUIManager.instance.AddSprite(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2, "box_upgrade", GUIValues.zero, new GUIValues(0f, 146f, 0f, 46f));		
		barBackground.scale = GUIHelpers.defaultScale;
		barBackground.drawLayer = 1;
		
		/* Bar Progress */
		barProgress = GUIManager.instance.AddSprite(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2, "full_upgrade", GUIValues.zero, new GUIValues(0f, 154f, 0f, 46f));		
		barProgress.scale = GUIHelpers.defaultScale;
		barProgress.drawLayer = 2;
		
		/* Timer Background (based on "Coins box") */
		timerBackground = GUIManager.instance.AddSprite(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2, "box_contador_coins", GUIValues.zero, new GUIValues(0f, 97f, 0f, 36f));
		timerBackground.scale = GUIHelpers.defaultScale;
		timerBackground.drawLayer = 1;
		
		/* Timer text */
		timerText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_24_MAP_SCENE_FONT_MASKED_LAYER2, "00:00", GUIValues.zero);
		timerText.fontScale = GUIHelpers.defaultScale;
		// The field width is set to the measured width of the placeholder "00:00", and the
		// existing height is kept.
		timerText.fieldDimensions = new GUIValues(
			0f,
			timerText.textWidth,
			0f,
			timerText.fieldDimensions.y
			);
		
		/* Action Button */
		actionButton = GUIManager.instance.AddButton(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2, Glossary.Get("upgradeScreen_finish_button"), GUIValues.zero, new GUIValues(0f, 145f, 0f, 46f));
		actionButton.scale = GUIHelpers.defaultScale;
		actionButton.drawLayer = 1;
		actionButton.controlGroup = GUIEnums.GUIControlGroups.MAP_SCENE_WINDOW_INTERFACE;
		GUIHelpers.instance.AddClickFeedbackToButton(actionButton, EnumSounds.CLICKIN_RELEASE_MAP);
		// Clicks go to SpeedUpButtonClickHandler, which only raises OnFinishClick.
		actionButton.AddCallback(SpeedUpButtonClickHandler, GUIEnums.CallbackType.CLICK);
		
		
		/* Price Background (based on "Coins box") */
		priceBackground = GUIManager.instance.AddSprite(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2, "box_contador_coins", GUIValues.zero, new GUIValues(0f, 97f, 0f, 36f));
		priceBackground.scale = GUIHelpers.defaultScale;
		priceBackground.drawLayer = 1;
		
		/* Price Icon */
		priceIcon = GUIManager.instance.AddSprite(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2, "price_money_icon", GUIValues.zero, new GUIValues(0f, 22f, 0f, 24f));
		priceIcon.scale = GUIHelpers.defaultScale;
		priceIcon.drawLayer = 2;

		/* Price text */
		priceText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_24_MAP_SCENE_FONT_MASKED_LAYER2, speedUpCost.ToString(), GUIValues.zero, GUIHelpers.defaultScale);
		priceText.fontScale = GUIHelpers.defaultScale;
		// The text field is sized to the width of the cost string, so UpdatePositions can
		// right-align it by textWidth.
		priceText.fieldDimensions = new GUIValues(
			0f,
			priceText.textWidth,
			0f,
			priceText.fieldDimensions.y
		);
	}
	
	private void SpeedUpButtonClickHandler(GUIButton pButton, object pParams)
	{
		// This only forwards the click; paying and completing the upgrade are left to the
		// subscriber.
		OnFinishClick();
	}
	
	private void AddSpritesToContainer()
	{
		container.AddChild(barBackground);
		container.AddChild(barProgress);
		
		container.AddChild(timerBackground);
		container.AddChild(timerText);
		
		container.AddChild(actionButton);
		
		container.AddChild(priceBackground);
		container.AddChild(priceText);
		container.AddChild(priceIcon);
	}
	
	private void UpdatePositions()
	{
		/* Bar Background */
		barBackground.x = this.basePosition.x - 17f * GUIHelpers.defaultScale;
		barBackground.y = this.basePosition.y + 50f * GUIHelpers.defaultScale;
		
		/* Bar Progress */
		barProgress.x = barBackground.x + 2f * GUIHelpers.defaultScale;
		// The fill is inset 2 units inside the bar's frame.
		barProgress.y = barBackground.y + 2f * GUIHelpers.defaultScale;
		
		/* Timer Background (beside the bar) */
		timerBackground.x = barBackground.x + barBackground.widthTotal + 5f * GUIHelpers.defaultScale;
		// This centres the timer box vertically on the bar. With heights of 46 and 36, the offset
		// is 23 - 18 = 5.
		timerBackground.y = barBackground.y + barBackground.heightTotal * 0.5f - timerBackground.heightTotal * 0.5f;
		
		/* Timer text */
		timerText.x = timerBackground.x + timerBackground.widthTotal * 0.5f - timerText.textWidth*0.5f;
		timerText.y = timerBackground.y + 5f * GUIHelpers.defaultScale;
		
		/* Action Button */
		actionButton.x = barBackground.x;
		// The button sits under the bar, with a 5-unit gap, and shares the bar's left edge.
		actionButton.y = barBackground.y + barBackground.heightTotal + 5f * GUIHelpers.defaultScale;
		
		/* Price Background (beside the button) */
		priceBackground.x = actionButton.x + actionButton.widthTotal + 5f * GUIHelpers.defaultScale;
		priceBackground.y = actionButton.y + actionButton.heightTotal * 0.5f - priceBackground.heightTotal * 0.5f;
		
		/* Price text */
		priceText.x = priceBackground.x + priceBackground.widthTotal - priceText.textWidth - 10f * GUIHelpers.defaultScale;
		priceText.y = priceBackground.y + 5f * GUIHelpers.defaultScale;
		
		/* Price Icon */
		priceIcon.x = priceBackground.x + 5f * GUIHelpers.defaultScale;
		priceIcon.y = priceBackground.y + 5 * GUIHelpers.defaultScale;
	}
	
	public void Open()
	{
	}
	
	public void UpdateProgress(float remainingTime, float totalTime)
	{
		if (barProgress != null)
		{
			// The bar fills as time runs out. For example, 30 s remaining of 120 gives (1 - 0.25)
			// × defaultScale = 0.75 × defaultScale.
			barProgress.scaleWidth = (1 - (remainingTime/totalTime)) * GUIHelpers.defaultScale;
		}
		
		if (timerText != null)
		{
			// For example, 125.4 s remaining gives minutes = 2 and seconds = 5.4, which display as
			// "02:05".
			float minutes = Mathf.Floor(remainingTime/60);
			float seconds = remainingTime%60;
			timerText.text = String.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
		}
	}
	
	private void UpgradeCompleteHandler()
	{
		OnUpgradeComplete();
	}
	
	public void Close()
	{
		Debug.Log("Upgrade Close");
		// Close does the same work as Dispose, plus a log line.
		Dispose();
	}
}

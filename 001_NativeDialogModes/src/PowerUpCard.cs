/*
 * Shows one purchasable power-up as a card on the power-up screen, made of a background button, an
 * info button, a picture, a name, a price tag and, for some types, a passive marker. CreateGUI
 * builds every part at zero scale around a fixed centre point. ShowCard then grows the parts with
 * tweens, and UpdateScreenPosition re-centres them while they grow. AddCardToContainer must run
 * before RemoveGUI, because the completion step removes each part from the stored container before
 * destroying it. Tapping the card asks the owning screen to buy, refuse or explain. The info
 * button opens a description window through WindowInfo under id 2.
 */
using Holoville.HOTween;
using UnityEngine;

public class PowerUpCard
{
	private GUIButton infoOverlay;
	private GUIButton infoBackground;
	private GUITextObject infoText;
	
	private PowerUpsEnum thisType;
	/// <summary>
	/// This is the owning screen; purchase results and refusals are passed back to it.
	/// </summary>
	private PowerUpsScreen mainScreen;
	
	private GUIButton background;
	private GUIButton btnInfo;
	private GUISprite passiveIcon;
	private GUISprite itemPicture;
	private GUITextObject itemName;
	private GUISprite coinBack;
	private GUISprite coinIcon;
	private GUITextObject coinValue;
	
	private int powerPrice;
	
	private GUIContainer container;
	/// <summary>
	/// This is the card's centre, fixed at creation; every layout pass positions the parts around
	/// it, so the card grows and shrinks in place.
	/// </summary>
	private Vector2 screenPosition;
	
	#region public methods
	
	public void CreateGUI(PowerUpsScreen screen, PowerUpsEnum type, float x, float y, float xMask)
	{
		mainScreen = screen;
		thisType = type;
		// The price is read once here; GetPowerUpPrice and SelectPowerUp use this stored copy.
		powerPrice = PowerUpsLevelValues.Cost[type];
		
		background = GUIManager.instance.AddButton(GUISheetsEnum.GAME_POWERUPSCREEN, "power_up_buying_holder_green", new GUIValues(0,0,0,0));
		background.scale = GUIHelpers.instance.innerScale;
		background.drawLayer = 1;
		// The centre is measured while the background is still at innerScale, before it is zeroed
		// further down; at scale 1, a 200 × 300 card at (40, 60) has its centre at (140, 210).
		screenPosition = new Vector2(x + (background.width / 2),y + (background.height / 2));
		background.controlGroup = GUIEnums.GUIControlGroups.GAME_SCENE_POWER_UP_SCREEN;
		background.AddCallback(SelectPowerUp);
		
		btnInfo = GUIManager.instance.AddButton(GUISheetsEnum.GAME_POWERUPSCREEN, "power_up_info", new GUIValues(0,0,0,0));
		btnInfo.drawLayer = 2;
		btnInfo.scale = 0f;
		btnInfo.controlGroup = GUIEnums.GUIControlGroups.GAME_SCENE_POWER_UP_SCREEN;
		btnInfo.AddCallback(InfoClick);
		
		// Only Headstart, Magnet and DoubleJump get the passive marker, so every later use of
		// passiveIcon checks for null.
		switch(type)
		{
			case PowerUpsEnum.Headstart:
			case PowerUpsEnum.Magnet:
			case PowerUpsEnum.DoubleJump:
				passiveIcon = GUIManager.instance.AddSprite(GUISheetsEnum.GAME_POWERUPSCREEN, "powers_inativos");
				passiveIcon.drawLayer = 2;
				passiveIcon.scale = 0f;
				break;
		}
		
		
		AddIcon(type,x,y);
		
		string stringName;
		
		// Only four types have a name key; DoubleJump and any other value get an empty name.
		switch(thisType)
		{
			case PowerUpsEnum.BulletTime:
				stringName = Glossary.Get("powerup_bullettime");
				break;
			case PowerUpsEnum.Headstart:
				stringName = Glossary.Get("powerup_headstart");
				break;
			case PowerUpsEnum.Magnet:
				stringName = Glossary.Get("powerup_magnet");
				break;
			case PowerUpsEnum.Skate:
				stringName = Glossary.Get("powerup_skate");
				break;
			default:
				stringName = string.Empty;
				break;
		}
		
		itemName = GUIManager.instance.AddText(
				GUISheetsEnum.FENNOTRO_24_GAME,
				stringName,
				new GUIValues(0,0,0,0),
				1f,
				new GUIValues(0,0,0,0),
				GUIEnums.TextAlign.LEFT);
		itemName.fieldDimensions = new GUIValues(0, background.width, 0, itemName.textHeight);
		itemName.fontScale = 0f;
		itemName.alpha = 0f;
		
		coinBack = GUIManager.instance.AddSprite(GUISheetsEnum.GAME_POWERUPSCREEN, "price_holder");
		coinBack.drawLayer = 2;
		coinBack.scale = 0f;
		
		coinIcon = GUIManager.instance.AddSprite(GUISheetsEnum.GAME_POWERUPSCREEN, "coin_price");
		coinIcon.drawLayer = 3;
		coinIcon.scale = 0f;
		
		coinValue = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_24_GAME, powerPrice.ToString(), new GUIValues(0,0,0,0),0.1f, new GUIValues(0, 100 * GUIHelpers.defaultScale, 0, 40 * GUIHelpers.defaultScale), GUIEnums.TextAlign.CENTER);
		coinValue.drawLayer = 3;
		coinValue.fontScale = 0f;
		coinValue.alpha = 0f;
		
		GUIHelpers.instance.AddClickFeedbackToButton(btnInfo);
		// The background is hidden only now, after its full-size width has been used for the
		// centre and the name field width.
		background.scale = 0f;
		
		UpdateScreenPosition();
	}
	
	public void ShowCard(float delay)
	{
		// A single TweenParms object is reused for all parts and changed between the calls, so
		// each To call uses whatever delay, property and callbacks the object holds at that
		// moment.
		float timeScale = 0.2f;
		TweenParms tween = new TweenParms();
		tween.Prop("scale", GUIHelpers.instance.innerScale * 0.9f);
		tween.Ease(EaseType.EaseOutBack);
		tween.Delay(delay);
		
		HOTween.To(background, timeScale, tween);
		
		HOTween.To(btnInfo, timeScale, tween);
		
		#region Itens do preï¿½o dos PowerUps
		HOTween.To (coinBack, timeScale, tween);
		HOTween.To (coinIcon, timeScale, tween);
		#endregion
		
		// The picture's tween re-runs the layout on every update and once at the end, so the parts
		// follow the growing sizes; this also adds those callbacks to the shared parameters for
		// any later call that uses them.
		HOTween.To (itemPicture, timeScale, tween.OnUpdate (UpdateScreenPosition).OnComplete (UpdateScreenPosition));
		
		if (passiveIcon != null) {
			HOTween.To (passiveIcon, timeScale, tween);
		}
		// The text parts start 0.1 s after the sprites.
		tween.Delay (delay + 0.1f);
		
		// NewProp replaces the tweened property, so these calls fade the text in and then grow the
		// fonts; the name ends at 0.7 × innerScale and the price at 0.9 × innerScale.
		HOTween.To(itemName, timeScale, tween.NewProp("alpha", 1));
		
		#region Itens do preï¿½o dos PowerUps
		HOTween.To (coinValue, timeScale, tween.NewProp ("alpha", 1));
		#endregion
		
		HOTween.To(itemName, timeScale,tween.NewProp ( "fontScale", GUIHelpers.instance.innerScale * 0.7f) );
		
		#region Itens do preï¿½o dos PowerUps
		HOTween.To(coinValue, timeScale,tween.NewProp ( "fontScale", GUIHelpers.instance.innerScale * 0.9f) );
		#endregion
	}
	
	#region Privates

	/// <summary>
	/// Every position is derived from the fixed centre and the current sizes, so calling this at
	/// any scale keeps the layout in proportion; for example, a centre x of 300 with a background
	/// width of 200 puts background.x at 200.
	/// </summary>
	private void UpdateScreenPosition(){
		background.x = screenPosition.x - (background.width / 2);
		background.y = screenPosition.y - (background.height / 2);
		
		btnInfo.x = background.x;
		btnInfo.y = background.y;
		
		if(passiveIcon != null)
		{
			// The marker sits near the top-right corner, at 83% of the width and 10% of the
			// height.
			passiveIcon.x = background.x + background.width * 0.83f;
			passiveIcon.y = background.y + background.height * 0.10f;
		}
		
		itemName.x = background.x + background.width * 0.05f;
		itemName.y = itemPicture.y + itemPicture.height - background.height * 0.02f;
		
		#region Itens do preï¿½o dos PowerUps
		// The price holder sits just above the bottom edge, and the coin icon is set inside its
		// right end; the price text is placed 95 scaled units to the left of the icon.
		coinBack.x = background.x + background.width / 2 - coinBack.width * 0.4f;
		coinBack.y = background.y + background.height - coinBack.height * 1.10f;
		coinIcon.x = (coinBack.x + coinBack.width) - coinIcon.width * 1.20f;
		coinIcon.y = coinBack.y + coinBack.height/2 - coinIcon.height / 2;
		coinValue.x = coinIcon.x - 95 * GUIHelpers.defaultScale;
		coinValue.y = coinIcon.y + coinIcon.height * 0.1f;
		#endregion
		
		itemPicture.x = background.x + background.width / 2 - itemPicture.width * 0.45f;
		itemPicture.y = background.y + background.height * 0.12f;
	}
	
	/// <summary>
	/// Each known type maps to its own picture sprite; any other value falls back to a generic item
	/// sprite. The picture starts at zero scale like the other parts.
	/// </summary>
	private void AddIcon(PowerUpsEnum power, float x, float y)
	{
		switch(power)
		{
			case PowerUpsEnum.BulletTime:
				itemPicture = GUIManager.instance.AddSprite(GUISheetsEnum.GAME_POWERUPSCREEN, "bulletime_powerup");
				break;
			case PowerUpsEnum.DoubleJump:
				itemPicture = GUIManager.instance.AddSprite(GUISheetsEnum.GAME_POWERUPSCREEN, "puloduplo_powerup");
				break;
			case PowerUpsEnum.Headstart:
				itemPicture = GUIManager.instance.AddSprite(GUISheetsEnum.GAME_POWERUPSCREEN, "headstart_powerup");
				break;
			case PowerUpsEnum.Magnet:
				itemPicture = GUIManager.instance.AddSprite(GUISheetsEnum.GAME_POWERUPSCREEN, "magnetismo_powerup");
				break;
			case PowerUpsEnum.Skate:
				itemPicture = GUIManager.instance.AddSprite(GUISheetsEnum.GAME_POWERUPSCREEN, "imortalidade_powerup");
				break;
			default:
				itemPicture = GUIManager.instance.AddSprite(GUISheetsEnum.GAME_POWERUPSCREEN, "power_up_buying_item");
				break;
		}
		itemPicture.drawLayer = 2;
		itemPicture.scale = 0f;
	}

	#endregion
	
	public void RemoveGUI(float delay)
	{
		// The info button is disconnected first, and any open description window is closed, so
		// nothing can be opened during the exit tween.
		btnInfo.RemoveCallback();
		GUIHelpers.instance.RemoveClickFeedbackFromButton(btnInfo);		
		InfoClose(null);
		
		float timeScale = 0.2f;
		TweenParms tween = new TweenParms();
		tween.Prop("scale", 0);
		tween.Ease(EaseType.EaseInBack);
		tween.Delay(delay);
		// All of this card's exit tweens are tagged "Card".
		tween.Id("Card");
		
		HOTween.To(background, timeScale, tween);
		
		HOTween.To(btnInfo, timeScale, tween);
		
		HOTween.To(coinBack, timeScale, tween);
		HOTween.To(coinIcon, timeScale, tween);
		
		HOTween.To(itemPicture, timeScale, tween);
		
		if(passiveIcon != null)
		{
			HOTween.To(passiveIcon, timeScale, tween);
		}
		
		tween.NewProp("fontScale", 0);
		
		HOTween.To(itemName, timeScale, tween);
		// The cleanup is attached to the last tween, the price text shrinking, so the parts are
		// destroyed only after the exit animation.
		HOTween.To(coinValue, timeScale, tween.OnComplete(RemoveGUICompleted));
	}
		
	/// <summary>
	/// This step needs container to be set by AddCardToContainer. Each part is detached from the
	/// container first and then destroyed through GUIManager, and the field is nulled afterwards.
	/// </summary>
	private void RemoveGUICompleted()
	{
		container.RemoveChild(background);
		
		container.RemoveChild(btnInfo);
		
		container.RemoveChild(itemPicture);
		
		container.RemoveChild(itemName);
		
		container.RemoveChild(coinBack);
		container.RemoveChild(coinIcon);
		container.RemoveChild(coinValue);
		
		if(passiveIcon != null)
		{
			container.RemoveChild(passiveIcon);
		}
		
		background.RemoveCallback();
		GUIManager.instance.RemoveButton(background);
		background = null;
		
		btnInfo.RemoveCallback();
		GUIManager.instance.RemoveButton(btnInfo);
		btnInfo = null;
		
		GUIManager.instance.RemoveSprite(itemPicture);
		itemPicture = null;
		
		GUIManager.instance.RemoveText(itemName);
		itemName = null;
		
		GUIManager.instance.RemoveSprite(coinBack);
		coinBack = null;
		
		GUIManager.instance.RemoveSprite(coinIcon);
		coinIcon = null;
		
		GUIManager.instance.RemoveText(coinValue);
		coinValue = null;
		
		if(passiveIcon != null)
		{
			GUIManager.instance.RemoveSprite(passiveIcon);
			passiveIcon = null;
		}
	}
	
	public void AddCardToContainer(GUIContainer pContainer)
	{
		// The container is stored so that RemoveGUICompleted can detach the same parts later.
		container = pContainer;
		
		pContainer.AddChild(background, true);
		pContainer.AddChild(btnInfo, true);
		
		pContainer.AddChild(itemPicture, true);
		
		pContainer.AddChild(itemName, true);
		
		pContainer.AddChild(coinBack, true);
		pContainer.AddChild(coinIcon, true);
		pContainer.AddChild(coinValue, true);
		
		if(passiveIcon != null)
		{
			pContainer.AddChild(passiveIcon, true);
		}
	}
	
	#endregion
	
	#region callback methods
	
	private void InfoClick(GUIButton sender, object parameters = null)
	{
		// The window id is 2; the builder runs only if WindowInfo allows it, and InfoClose
		// releases the same id.
		WindowInfo.OpenIfPossible(()=>{
			
			infoOverlay = GUIManager.instance.AddButton(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "black_overlay", new GUIValues(0,0,0,0), new GUIValues(1,0,1,0));
			infoOverlay.normalState.ShrinkUV(5);
			// Tapping either the overlay or the description box closes the window.
			infoOverlay.AddCallback(InfoClose);
			
			infoBackground = GUIManager.instance.AddButton(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "box_description_info", new GUIValues(0,Screen.width,0,0));
			infoBackground.drawLayer = 1;
			infoBackground.scale = GUIHelpers.instance.innerScale;
			// The box is centred in the screen width minus a 320-unit scaled margin; for example,
			// a 1280 px screen with a 500 px box at scale 1 gives x = 230.
			infoBackground.x = (Screen.width - infoBackground.width - 320 * GUIHelpers.defaultScale) * 0.5f;
			infoBackground.y = (Screen.height - infoBackground.height) * 0.5f;
			infoBackground.AddCallback(InfoClose);
			
			// The text key is built from the enum name, so the Magnet type reads
			// "descricao_Magnet".
			string txt = Glossary.Get("descricao_"+thisType.ToString());
			
			infoText = GUIManager.instance.AddText(
			GUISheetsEnum.FENNOTRO_24_GAME_LAYER2, 
			txt,
			new GUIValues(0f, infoBackground.x + infoBackground.width * 0.05f, 0f, infoBackground.y),
			GUIHelpers.instance.innerScale * 1.2f,
			new GUIValues(0f, infoBackground.width * 0.9f, 0f, infoBackground.height),
			GUIEnums.TextAlign.LEFT);
			// Using the measured text height centres the text vertically inside the box.
			infoText.y = infoBackground.y + (infoBackground.height - infoText.textHeight) / 2f;
			
		},2);
		
	}
	

	
	/// <summary>
	/// Each part is removed only if it exists, so a call with nothing open only reaches
	/// RegisterWindowClose(2).
	/// </summary>
	private void InfoClose(GUIButton sender, object parameters = null)
	{
		if(infoOverlay!=null){
			GUIManager.instance.RemoveButton(infoOverlay);
			infoOverlay = null;
		}
		
		if(infoBackground!=null){
			GUIManager.instance.RemoveButton(infoBackground);
			infoBackground = null;
		}
		
		if(infoText!=null){
			GUIManager.instance.RemoveText(infoText);
			infoText = null;
		}
		
		WindowInfo.RegisterWindowClose(2);
	}
	
	private void SelectPowerUp(GUIButton sender, object parameters = null)
	{

		// Levels 1 to 4 never sell power-ups. From level 5 on, an equal balance is enough: with a
		// price of 500, a balance of 500 buys the item.
		if(LevelManager.levelNumber > 4){

			if(GameCoinsManager.instance.GetTotalCoins() >= powerPrice)
			{
				mainScreen.SelectPowerUp(thisType, powerPrice);
			}else{
				mainScreen.NotEnoughtCoins();
			}
			
		}else{

			mainScreen.NoPowerUpsOnTutorial();

		}
	}
	
	public float GetPowerUpPrice()
	{
		return this.powerPrice;
	}

	#endregion
}

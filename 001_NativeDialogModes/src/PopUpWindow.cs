/*
 * Builds a modal message box out of a full-screen dark overlay and a three-part window (top, a
 * middle section stretched to fit the text, bottom) grouped in one container. CreateWindow picks
 * the sprite and font sheets from the active scene name, lays out the parts, and slides the window
 * in while the overlay fades in. Buttons and an optional close button are added afterwards
 * relative to the laid-out parts, so CreateWindow must run first. Destroy kills the tweens,
 * records the window close for its level, and removes every element it created.
 */
using UnityEngine;
using Holoville.HOTween;

public class PopUpWindow {

	/// <summary>
	/// Extra scale applied on top of the UI scale to the window parts and the close button.
	/// </summary>
	private float boxScale = 1.4f;
	private GUIContainer container;
	private GUIButton blackScreen;
	private GUISprite windowTop, windowMid, windowBot;
	private GUIButton closeButton;
	private GUITextObject message;
	private GUISheetsEnum atlasSheet, fontSheet;
	private int windowLevel;
	
	private System.Collections.Generic.List<GUIButton> _addedButtons;
	/// <summary>
	/// Created on first access, so Destroy can clear it even when no button was ever added.
	/// </summary>
	private System.Collections.Generic.List<GUIButton> addedButtons {
		get {
			if(_addedButtons == null) {
				_addedButtons = new System.Collections.Generic.List<GUIButton>();
			}
			return _addedButtons;
		}
	}
	
	public bool created = false;
	
	public PopUpWindow () {
		
	}
	
	public void CreateWindow(string pMessage, int pWindowLevel, GUIEnums.TextAlign pAlign = GUIEnums.TextAlign.LEFT) {
		windowLevel = pWindowLevel;
		// A scene name not listed here leaves atlasSheet and fontSheet with whatever values they
		// already held.
		switch(Application.loadedLevelName) {
			case "MenuScene":
				atlasSheet 	= GUISheetsEnum.MAINMENUGUIATLAS;
				fontSheet 	= GUISheetsEnum.MAINMENUTEXT;
			break;
			
			case "MapScene":
				atlasSheet 	= GUISheetsEnum.POP_UP_WINDOW_MAP_SCENE;
				fontSheet 	= GUISheetsEnum.POP_UP_WINDOW_FONT_MAP_SCENE;
			break;
			
			case "GameScene":
				atlasSheet 	= GUISheetsEnum.INGAMEINTERFACE_LAYER4;
				fontSheet 	= GUISheetsEnum.FENNOTRO_KIDS_22_GAME_LAYER4;
			break;
		}
		created = true;
		container 		= GUIManager.instance.AddContainer("PopUpWindowContainer");
		
		// The overlay gets a callback that does nothing until AddCloseButton adds the real ones.
		blackScreen 	= GUIManager.instance.AddButton(atlasSheet, "black_overlay", new GUIValues(0, 0, 0, 0), new GUIValues(1, 0, 1, 0) );
		windowTop  		= GUIManager.instance.AddSprite(atlasSheet, "warning_top", new GUIValues(0, 0, 0, 0));
		windowTop.width *= GUIHelpers.instance.innerScale * boxScale;
		windowTop.height *= GUIHelpers.instance.innerScale * boxScale;
		windowTop.drawLayer = 1;
		Rect newUV_windowTop = windowTop.GetUV();
		// Takes 3 units off the height of the top sprite's UV region; the middle part is trimmed
		// by 3 at each end and the bottom part is shifted by 3, so the three regions are sampled
		// slightly inside their edges.
		newUV_windowTop.height -= 3;
		windowTop.SetUV(newUV_windowTop);
		container.AddChild(windowTop);
		
		message	   		= GUIManager.instance.AddText(fontSheet, pMessage, new GUIValues(0, 20 * GUIHelpers.instance.innerScale, 0, windowTop.height), GUIHelpers.instance.innerScale * boxScale, new GUIValues(0, windowTop.width - 40 * GUIHelpers.instance.innerScale, 1, 0), pAlign);
		container.AddChild(message);
		
		windowMid  	   	= GUIManager.instance.AddSprite(atlasSheet, "warning_mid", new GUIValues(0, 0, 0, 0));
		windowMid.width *= GUIHelpers.instance.innerScale * boxScale;
		// The middle part's height comes from the wrapped text: text height plus 10 × innerScale.
		// The bottom part is then placed directly below it.
		windowMid.height = message.textHeight + 10 * GUIHelpers.instance.innerScale;
		windowMid.y = windowTop.y + windowTop.height;
		windowMid.drawLayer = 1;
		container.AddChild(windowMid);
		Rect newUV_windowMid = windowMid.GetUV();
		newUV_windowMid.height -= 6;
		newUV_windowMid.y += 3;
		windowMid.SetUV(newUV_windowMid);
		
		windowBot  		= GUIManager.instance.AddSprite(atlasSheet, "warning_bot", new GUIValues(0, 0, 0, 0));
		windowBot.width *= GUIHelpers.instance.innerScale * boxScale;
		windowBot.height *= GUIHelpers.instance.innerScale * boxScale;
		windowBot.y = windowMid.y + windowMid.height;
		windowBot.drawLayer = 1;
		container.AddChild(windowBot);
		Rect newUV_windowBot = windowBot.GetUV();
		newUV_windowBot.y += 3;
		windowBot.SetUV(newUV_windowBot);
		
		// Centres the window horizontally. The tween below moves it from yPercent 1 to a y that
		// centres its total height: for example, with a screen height of 768 and parts totalling
		// 400, y = (768 − 400) / 2 = 184.
		container.x = (Screen.width - windowTop.width) * 0.5f;
		container.yPercent = 1;
		container.y = 0;
		blackScreen.alpha = 0;
		blackScreen.normalState.ShrinkUV(5);
		blackScreen.AddCallback(DoNothing);
		
		HOTween.To(container, 0.4f, new TweenParms().Prop("yPercent", 0).Prop("y", (Screen.height - windowBot.y - windowBot.height) * 0.5f).Ease(EaseType.EaseOutBack));
		
		HOTween.To(blackScreen, 0.4f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseOutExpo));
		
	}
	
	public void AddButtonToContainer(GUIButton pButton, float yOffset = 0) {
		// Centres the button horizontally on the middle part and places it 45 × defaultScale above
		// the bottom of the message text, adjusted by yOffset.
		pButton.x = windowMid.x + windowMid.widthTotal * 0.5f - pButton.widthTotal * 0.5f;
		pButton.y = message.y + (message.textHeight) - 45f * GUIHelpers.defaultScale + yOffset;
		pButton.drawLayer = 2;
		container.AddChild(pButton);
		addedButtons.Add(pButton);
	}
	
	public void AddCloseButton(InsaneCallbacks.GUIButtonCallback pCallback = null) {
		closeButton 	= GUIManager.instance.AddButton(atlasSheet, "close_btn", new GUIValues(0, 0, 0, 0));
		closeButton.drawLayer = 2;
		closeButton.width *= GUIHelpers.instance.innerScale * boxScale;
		closeButton.height *= GUIHelpers.instance.innerScale * boxScale;
		// Puts the centre of the button on the top-right corner of the top part.
		closeButton.x = windowTop.x + windowTop.width - closeButton.width * 0.5f;
		closeButton.y = windowTop.y - closeButton.height * 0.5f;
		container.AddChild(closeButton);
		
		// With a callback supplied, both the close button and the overlay call it instead of
		// Destroy, so the caller has to close the window itself. These callbacks are added
		// alongside the overlay's DoNothing callback.
		if(pCallback != null) {
			closeButton.AddCallback(pCallback);
			blackScreen.AddCallback(pCallback);
		}
		else {
			closeButton.AddCallback(BlackScreenClick);
			blackScreen.AddCallback(BlackScreenClick);
		}
		
		GUIHelpers.instance.AddClickFeedbackToButton(closeButton);
		GUIHelpers.instance.AddClickFeedbackToButton(blackScreen, EnumSounds.NONE);
	}
	
	void BlackScreenClick(GUIButton pButton, object pParam) {
		Destroy();
	}
	
	void DoNothing(GUIButton pButton, object pParams) {
		
	}
	
	public void Destroy() {
		// Tweens are killed before anything is removed, so a slide or fade that is still running
		// cannot touch removed objects.
		HOTween.Kill(container);
		HOTween.Kill(blackScreen);
		
		// Reports the close for the level given to CreateWindow.
		WindowInfo.RegisterWindowClose(windowLevel);
		
		if (container != null)
		{
			GUIManager.instance.RemoveContainer(container);
			container = null;
		}
		// Each element is checked for null and nulled after removal, so a later Destroy skips
		// anything already removed.
		addedButtons.Clear();
		
		if (blackScreen != null)
		{
			GUIHelpers.instance.RemoveClickFeedbackFromButton(blackScreen);
			GUIManager.instance.RemoveButton(blackScreen);
			blackScreen = null;
		}

		if (windowTop != null)
		{
			GUIManager.instance.RemoveSprite(windowTop);
			windowTop = null;
		}

		if (windowMid != null)
		{
			GUIManager.instance.RemoveSprite(windowMid);
			windowMid = null;
		}

		if (windowBot != null)
		{
			GUIManager.instance.RemoveSprite(windowBot);
			windowBot = null;
		}

		if (closeButton != null)
		{
			GUIHelpers.instance.RemoveClickFeedbackFromButton(closeButton);
			GUIManager.instance.RemoveButton(closeButton);
			closeButton = null;
		}
		
		created = false;
	}
}

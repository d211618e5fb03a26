/*
 * Builds and tears down the pause screen: a dark overlay, a Facebook tab view, a background panel,
 * a button set and a level caption that slides in from above. The panel's x position is computed
 * first and then shared: the background uses it directly, the buttons take their position from the
 * background's box, and the caption is centred on half of it. RemoveGUI expects CreateGUI to have
 * run, because it calls the background and button parts without null checks.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class PauseGUI
{
	private GUISprite alpha;
	private GUITextObject currentLevelText;
	private PauseBackgroundGUI backgroundGUI;
	private PauseButtonsGUI buttonsGUI;
	private FacebookTabView facebookView;
	
	#region constructors

	public PauseGUI()
	{
		
	}
	
	#endregion
	
	#region public methods

	public void CreateGUI()
	{
		alpha = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER2, "black_overlay", new GUIValues(0, 0, 0, 0) , new GUIValues(1, 0, 1, 0));
		alpha.ShrinkUV(5); //Espaï¿½o de seguranï¿½a porque zoom out da tela em andamento causa flicker nas bordas
		
		// The tab view is configured with these sheet and font sheets before Create, because
		// Create builds its layout from them.
		FacebookTabView.InitializeParams initParams = new FacebookTabView.InitializeParams();
		initParams.layout = GUISheetsEnum.FACEBOOKLAYOUTINGAME;
		initParams.facebookFaces = GUISheetsEnum.FACEBOOKFACESINGAME;
		initParams.layout_layer2 = GUISheetsEnum.FACEBOOKLAYOUT_LAYER2;
		initParams.scoreFont = GUISheetsEnum.FACEBOOK_FENNOTRO_KIDS_22_GAME_SCOREFONT;
		initParams.font = GUISheetsEnum.FACEBOOK_FENNOTRO_KIDS_22_GAME_FONT;
		initParams.font_layer2 = GUISheetsEnum.FACEBOOK_FENNOTRO_KIDS_22_GAME_HEADERFONT;
		initParams.layout_layer3 = GUISheetsEnum.FACEBOOKLAYOUT_LAYER3;
		facebookView = new FacebookTabView();
		facebookView.Initialize(initParams);
		
		facebookView.Create();
		
		// The right-side panel's left edge is 314 units from the screen's right edge, scaled; for
		// example, a 1280 px wide screen at scale 1 gives 966.
		float xPosition = Screen.width - (314 * GUIHelpers.defaultScale);
		
		backgroundGUI = new PauseBackgroundGUI();
		backgroundGUI.CreateGUI(xPosition);
		
		buttonsGUI = new PauseButtonsGUI();
		// The background must be created first, because the buttons are placed from its box
		// coordinates.
		buttonsGUI.CreateGUI(backgroundGUI.GetBoxX(), backgroundGUI.GetBoxY());
		
		// The level number is padded to two digits, so level 7 shows as "07".
		currentLevelText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_70_GAME_LAYER2, Glossary.Get("fase") + " " + LevelManager.levelNumber.ToString("00") + " ", new GUIValues(0f, xPosition * 0.5f, 0f, -50f * GUIHelpers.defaultScale), GUIHelpers.defaultScale);
		// Subtracting half the measured width centres the caption on xPosition * 0.5 instead of
		// starting it there.
		currentLevelText.x -=  (currentLevelText.textWidth/2);
		// The true flag makes this tween relative: it adds 130 * defaultScale to the caption's
		// current y.
		HOTween.To(currentLevelText, 0.5f, new TweenParms().Prop("y", 130f * GUIHelpers.defaultScale,true).Ease(EaseType.EaseOutBack));
		
		SoundObject sound = SoundManager.instance.CreateSound(EnumSounds.BELLS_SCREEN_GAME,true);
		sound.Play();
	}
	
	public void RemoveGUI()
	{
		if(facebookView!=null){
			facebookView.Destroy();
		}
		
		if(alpha != null)
		{
			GUIManager.instance.RemoveSprite(alpha);
			alpha = null;
		}
		if(currentLevelText != null)
		{
			TweenParms tween = new TweenParms();
			tween.Prop("y", -50f);
			tween.Ease(EaseType.EaseInBack);
			// The caption is removed only after it has slid out, so it stays on screen for the
			// 0.25 s tween.
			tween.OnComplete(delegate(){
				GUIManager.instance.RemoveText(currentLevelText);
				currentLevelText = null;
			});
			HOTween.To(currentLevelText, 0.25f, tween);
		}
		backgroundGUI.RemoveGUI();
		buttonsGUI.RemoveGUI();
	}
	
	#endregion
	
	#region private methods
	#endregion
}

/*
 * Shows a centred description box with wrapped, centred text on top of a full-screen overlay
 * button. Everything is created in the constructor directly through the GUI manager rather than in
 * a container. Open does nothing, and Close removes everything at once through Dispose.
 */
using UnityEngine;
using Holoville.HOTween;

public class CardInfoInterface : IDisposableScreen {

	#region Properties

	private GUITextObject infoText;
	private GUISprite infoBackground;

	public GUIButton actionButton { get; set; }

	#endregion

	#region Methods
	public CardInfoInterface (string text)
	{
		actionButton = GUIManager.instance.AddButton (GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER3, "black_overlay",
			new GUIValues (0, 0, 0, 0), new GUIValues (1, 0, 1, 0));
		actionButton.drawLayer = 1;
		actionButton.normalState.ShrinkUV (5);

		infoBackground = GUIManager.instance.AddSprite (GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER3, "box_description_info",
			new GUIValues (0, Screen.width, 0, 0));
		infoBackground.drawLayer = 2;
		infoBackground.scale = GUIHelpers.instance.innerScale;
		// Centres the box on the screen from its own width and height.
		infoBackground.x = Screen.width / 2 - infoBackground.width / 2;
		infoBackground.y = Screen.height / 2 - infoBackground.height / 2;

		// The text field is 90% of the box width with a 5% left margin, so a 400-wide box gives a
		// 360-wide field starting 20 in.
		infoText = GUIManager.instance.AddText (GUISheetsEnum.FENNOTRO_24_MAP_SCENE_FONT_LAYER3, text,
			new GUIValues (0, infoBackground.x + infoBackground.width * 0.05f, 0, infoBackground.y), GUIHelpers.instance.innerScale * 1.2f,
			new GUIValues (0, infoBackground.width * 0.9f, 0, infoBackground.height), GUIEnums.TextAlign.CENTER);
		infoText.drawLayer = 2;
		// Re-centres the text vertically once its rendered height is known.
		infoText.y = infoBackground.y + (infoBackground.height - infoText.textHeight) / 2;
	}

	public void Dispose ()
	{
		// Each piece is null-checked and then nulled, so a second Dispose call does nothing.
		if (actionButton != null) {
			GUIManager.instance.RemoveButton (actionButton);
		actionButton = null;
		}

		if (infoBackground != null) {
			GUIManager.instance.RemoveSprite (infoBackground);
			infoBackground = null;
		}

		if (infoText != null) {
			GUIManager.instance.RemoveText (infoText);
			infoText = null;
		}

	}
	
	public void Open ()
	{

	}

	public void Close ()
	{
		Dispose ();
	}
	#endregion

}

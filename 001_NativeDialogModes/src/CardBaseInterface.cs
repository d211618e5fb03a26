/*
 * Builds one power-up card inside a scrolling container: a background, an info button, the
 * power-up's icon and localized title, and a row of seven level markers. All of them are added as
 * children of the shared container and placed relative to the background's x. The constructor
 * creates and positions everything. Open pops the background and icon in by tweening their scale
 * up from zero, while Close slides the whole container up and then disposes the card.
 * UpdateLevelInterface rebuilds only the level markers from the stored power-up and x, so it can
 * be called after the saved upgrade level changes, and info-button clicks are forwarded through
 * OnInfoClick.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// Holds the visual interface base of the
/// power-up card pair.
/// </summary>
public class CardBaseInterface : IDisposableScreen
{
		#region Properties
	
		/// <summary>
		/// THe upgrade level faux-icons array.
		/// </summary>
		private GUISprite[] levelIcons;
	
		private GUIScrollObject cardContainer;
		private GUISprite background;
		private GUISprite icon;
		private GUITextObject title;
		/// <summary>
		/// Kept with baseXPosition so UpdateLevelInterface can rebuild the level row without the
		/// constructor's arguments.
		/// </summary>
		private PowerUpsEnum powerup;
		private float baseXPosition;
		/// <summary>
		/// Starts with an empty handler, so InfoClickHandler can raise it without a null check even
		/// when nothing has subscribed.
		/// </summary>
		public event System.Action OnInfoClick = delegate { };
	
		public GUIButton actionButton { get; set; }
		
		#endregion
		
		#region Methods
		
		public CardBaseInterface (GUIScrollObject pContainer, float pBaseXPosition, PowerUpsEnum powerUp)
		{	
				powerup = powerUp;
				baseXPosition = pBaseXPosition;
				cardContainer = pContainer;
		
				background = GUIManager.instance.AddSprite (GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2, "upgrade_info_card", 
						new GUIValues (0, 0, 0, 0), new GUIValues (0, 272 * GUIHelpers.defaultScale, 0, 389 * GUIHelpers.defaultScale));
				background.scale = GUIHelpers.instance.innerScale;
				background.drawLayer = 0;
				
				actionButton = GUIManager.instance.AddButton (GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2, "upgrades_info_btn",
						new GUIValues (0, 0, 0, 0), new GUIValues (0, 119 * GUIHelpers.defaultScale, 0, 116 * GUIHelpers.defaultScale));
				actionButton.scale = GUIHelpers.instance.innerScale;
				actionButton.drawLayer = 1;
				actionButton.controlGroup = GUIEnums.GUIControlGroups.MAP_SCENE_WINDOW_INTERFACE;
				actionButton.AddCallback (InfoClickHandler, GUIEnums.CallbackType.CLICK);
				GUIHelpers.instance.AddClickFeedbackToButton (actionButton, EnumSounds.CLICKIN_RELEASE_MAP);
				
				string iconName = string.Empty;
				string titleText = string.Empty;
				// Maps each of the four handled power-ups to its sprite name and the glossary key
				// for its title.
				switch (powerUp) {
				case PowerUpsEnum.BulletTime:
						iconName = "bullettime";
						titleText = Glossary.Get ("powerup_bullettime");
						break;
				case PowerUpsEnum.Headstart:
						iconName = "headstart";
						titleText = Glossary.Get ("powerup_headstart");
						break;
				case PowerUpsEnum.Magnet:
						iconName = "magnetismo";
						titleText = Glossary.Get ("powerup_magnet");
						break;
				case PowerUpsEnum.Skate:
						iconName = "imortalidade";
						titleText = Glossary.Get ("powerup_skate");
						break;
				}
		
				icon = GUIManager.instance.AddSprite (GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2, iconName, 
						new GUIValues (0, 0, 0, 0), new GUIValues (0, 165 * GUIHelpers.defaultScale, 0, 165 * GUIHelpers.defaultScale));
				icon.drawLayer = 2;
		
				title = GUIManager.instance.AddText (GUISheetsEnum.FENNOTRO_24_MAP_SCENE_FONT_MASKED_LAYER2, titleText, 
						new GUIValues (0, 0, 0, 0), GUIHelpers.instance.innerScale);
				// Sizes the text field to the measured text, so the centring below uses the real
				// text width.
				title.fieldDimensions = new GUIValues (0, title.textWidth, 0, title.textHeight);
				title.drawLayer = 2;
		
				CreateUpgradeInterface (powerUp, pBaseXPosition);
		
				cardContainer.AddChild (background);
				cardContainer.AddChild (actionButton);
				cardContainer.AddChild (icon);
				cardContainer.AddChild (title);
		
				background.x = pBaseXPosition;
				background.y = 0;
		
				// The info button sits 7 scaled units up and to the left of the background's
				// corner, overlapping its edge.
				actionButton.x = background.x - 7f * GUIHelpers.defaultScale;
				actionButton.y = background.y - 7f * GUIHelpers.defaultScale;
		
				// Centres the icon on the background: with a widthTotal of 272 at x 0 and an icon
				// 165 wide, x = 136 - 82.5 = 53.5.
				icon.x = background.x + (background.widthTotal * 0.5f) - (icon.widthTotal * 0.5f);
				icon.y = 30 * GUIHelpers.defaultScale;
		
				title.x = background.x + (background.widthTotal * 0.5f) - (title.textWidth * 0.5f);
				title.y = icon.y + icon.heightTotal + 8f * GUIHelpers.defaultScale;
		}
	
		/// <summary>
		/// Disposes and removes the created sprites and texts
		/// from the container.
		/// </summary>
		public void Dispose ()
		{
				//Make sure everything's off...
				for (int i = 0; i < levelIcons.Length; i++) {
						cardContainer.RemoveChild (levelIcons [i]);
						GUIManager.instance.RemoveSprite (levelIcons [i]);
						levelIcons [i] = null;
				}
		
				cardContainer.RemoveChild (background);
				cardContainer.RemoveChild (icon);
				cardContainer.RemoveChild (title);
				cardContainer.RemoveChild (actionButton);
		
				GUIManager.instance.RemoveSprite (background);
				GUIManager.instance.RemoveSprite (icon);
				GUIManager.instance.RemoveText (title);
				GUIManager.instance.RemoveButton (actionButton);
		
				background = null;
				icon = null;
				title = null;
				actionButton = null;
		}
	
		private void InfoClickHandler (GUIButton pButton, object pParams)
		{
				OnInfoClick ();
		}
	
		public void Open ()
		{					
				// Both start at zero scale and grow to defaultScale over half a second, and
				// EaseOutBack overshoots slightly before settling. Only the background and icon
				// animate; the button, title and markers appear at once.
				background.scale = icon.scale = 0f;
				TweenParms parms = new TweenParms ().
						Prop ("scale", GUIHelpers.defaultScale).
						Ease (EaseType.EaseOutBack);
		
				HOTween.To (background, 0.5f, parms);
				HOTween.To (icon, 0.5f, parms);
		}

		public void Close ()
		{
				// Slides the whole shared container, not just this card, to yPercent -1 over 0.35
				// s.
				HOTween.To (cardContainer, 0.35f,
						new TweenParms ().
						Prop ("yPercent", -1).
						Ease (EaseType.EaseInBack)
				);
				// Dispose is scheduled 0.351 s later, just after the 0.35 s slide ends, so the
				// pieces are removed only once they have moved away.
				MainThread.Call (this.Dispose, 0.351f);
		
		}
	
		/// <summary>
		/// Creates the interface to represent the power
		/// up exact level.
		/// </summary>
		/// <param name="powerUp">Power up.</param>
		/// <param name="pBaseXPosition">Base x position.</param>
		public void CreateUpgradeInterface (PowerUpsEnum powerUp, float pBaseXPosition)
		{
				// Removes any previous markers first, so repeated calls replace the row instead of
				// stacking sprites in the container.
				if (levelIcons != null && levelIcons.Length > 0) {
						foreach (GUISprite sprt in levelIcons) {
								cardContainer.RemoveChild (sprt);
								GUIManager.instance.RemoveSprite (sprt);
						}
						levelIcons = null;
				}
				levelIcons = new GUISprite[7];
		
				// The saved level is looked up by using the power-up's enum value as an index into
				// the stored levels array.
				int playerLevel = PlayerPrefsManager.instance.GetUpgradeLevels () [(int)powerUp];
				for (int i = 0; i < levelIcons.Length; i++) {
						// Markers 0 through playerLevel are lit. Level 2 lights markers 0, 1 and 2
						// and leaves 3 to 6 off, so the lit count is playerLevel + 1.
						if (i <= playerLevel) {
								levelIcons [i] = GUIManager.instance.AddSprite (GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2, "upgrade_level_on", 
										new GUIValues (0, 0, 0, 0), new GUIValues (0, 32 * GUIHelpers.defaultScale, 0, 31 * GUIHelpers.defaultScale));
						} else {
								levelIcons [i] = GUIManager.instance.AddSprite (GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2, "upgrade_level_off", 
										new GUIValues (0, Screen.width, 0, 0), new GUIValues (0, 32 * GUIHelpers.defaultScale, 0, 31 * GUIHelpers.defaultScale));
						}
						levelIcons [i].drawLayer = 1;
						cardContainer.AddChild (levelIcons [i]);
						// Markers are spaced 27 scaled units apart, starting 35 in from the card.
						// With scale 1 and base x 0, marker 3 sits at 35 + 3 * 27 = 116, and the
						// 32-wide sprites overlap by 5.
						levelIcons [i].x = pBaseXPosition + i * (27 * GUIHelpers.defaultScale) + 35 * GUIHelpers.defaultScale;
						levelIcons [i].y = 230 * GUIHelpers.defaultScale;
				}
		}

		public void UpdateLevelInterface ()
		{
				// Re-reads the saved level, so calling this after an upgrade refreshes which
				// markers are lit.
				CreateUpgradeInterface (powerup, baseXPosition);
		}

		#endregion
}

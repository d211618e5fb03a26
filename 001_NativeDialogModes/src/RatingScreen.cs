/*
 * Runs the app-rating prompt: a box with a title, three answer buttons and an animated character,
 * held in one container that slides in from below over a dimming overlay. Calls go Create, then
 * Show, then Hide. Show does nothing before Create and Hide does nothing unless shown. Hide's
 * tween ends in Destroy, which removes everything, kills the named tweens and resets both flags so
 * Create can run again. The available property gates the prompt on a saved reminder time, and each
 * button records the player's choice in PlayerPrefsManager before hiding.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class RatingScreen

{
		/// <summary>
		/// created is set at the end of Create and opened by Show; Destroy clears both.
		/// </summary>
		bool created = false;
		bool opened = false;

		GUIAnimatedSprite cascaoAnimation;
		GUIContainer screenContainer;

		GUIButton btnLater;
		GUIButton btnNo;
		GUIButton btnYes;
		
		GUISprite boxRating;

		GUITextObject windowTitle;
		GUIButton blackOverlay;

		/// <summary>
		/// True once the saved reminder time has been reached or passed. The first read with no
		/// saved time stores one minute from now and returns false, so only a read at least a
		/// minute later can return true.
		/// </summary>
		public bool available {
				get {
						if (string.IsNullOrEmpty (PlayerPrefsManager.instance.GetReminderDate ())) {
								PlayerPrefsManager.instance.SetReminderDate (DateTimeUtils.StringFromDate (System.DateTime.Now.AddMinutes (1f)));
								return false;
						}
			
						DateTime reminderDate = DateTimeUtils.DateFromString (PlayerPrefsManager.instance.GetReminderDate ());
						int compareResult = reminderDate.CompareTo (System.DateTime.Now);
			
						return compareResult <= 0;
				}
		}

		public void Destroy ()
		{
				//screen

				cascaoAnimation.OnAnimationComplete -= PlayCascaoBlinkAnimation;

				GUIHelpers.instance.RemoveClickFeedbackFromButton (btnYes);
				GUIHelpers.instance.RemoveClickFeedbackFromButton (btnLater);
				GUIHelpers.instance.RemoveClickFeedbackFromButton (btnNo);

				if (screenContainer != null) {
						GUIManager.instance.RemoveContainer (screenContainer);
						screenContainer = null;
				}

				if (blackOverlay != null) {
						GUIManager.instance.RemoveButton (blackOverlay);
						blackOverlay = null;
				}

				// Kills any running show or hide tweens by the ids Show and Hide give them, so
				// none keep animating the removed objects.
				HOTween.Kill ("RatingScreen");
				HOTween.Kill ("RatingScreen_blackOverlay");

				opened = created = false;

				//Window management
				WindowInfo.RegisterWindowClose (1);
		}

		public void Create ()
		{

				// Picks the sprite sheet and font by scene: MapScene uses its own sheets, and
				// every other scene uses the game ones.
				GUISheetsEnum guiSheet = (Application.loadedLevelName == "MapScene" ? 
						GUISheetsEnum.RATE_SCREEN : GUISheetsEnum.RATING_SCREEN_GAME);

				GUISheetsEnum guiSheetText = (Application.loadedLevelName == "MapScene" ? 
						GUISheetsEnum.POP_UP_WINDOW_FONT_MAP_SCENE : GUISheetsEnum.FENNOTRO_KIDS_22_GAME_LAYER4);

				//screen
				boxRating = GUIManager.instance.AddSprite (guiSheet, "box_rating");
				btnYes = GUIManager.instance.AddButton (guiSheet, Glossary.Get ("btn_yes"));
				btnLater = GUIManager.instance.AddButton (guiSheet, Glossary.Get ("btn_later"));
				btnNo = GUIManager.instance.AddButton (guiSheet, Glossary.Get ("btn_no"));				
				cascaoAnimation = GUIManager.instance.AddAnimatedSprite (guiSheet, "casca", GUIValues.zero);				
				
				windowTitle = GUIManager.instance.AddText (guiSheetText, Glossary.Get ("dar_estrelas"), GUIValues.zero);
				// The title field is the box width less 50, scaled, and is placed 25 scaled units
				// in from the box's left edge.
				windowTitle.fieldDimensions = new GUIValues (0, (boxRating.widthTotal - 50f) * GUIHelpers.defaultScale, 0, 40 * GUIHelpers.defaultScale);
				windowTitle.alignment = GUIEnums.TextAlign.CENTER;

				boxRating.drawLayer = 1;
				windowTitle.drawLayer = btnNo.drawLayer = btnLater.drawLayer = btnYes.drawLayer = 3;
				cascaoAnimation.drawLayer = 2;

				windowTitle.fontScale = boxRating.scale = btnNo.scale = btnLater.scale = btnYes.scale = GUIHelpers.defaultScale;
				cascaoAnimation.scale = new Vector2 (GUIHelpers.defaultScale, GUIHelpers.defaultScale);

				windowTitle.x = boxRating.xTotal + 25 * GUIHelpers.defaultScale;
				// All three buttons are centred horizontally on the box. Vertically, Yes starts at
				// 360 scaled units, and Later and No stack below it with 3-unit gaps.
				btnYes.x = boxRating.xTotal + boxRating.widthTotal * 0.5f - btnYes.widthTotal * 0.5f;
				btnLater.x = boxRating.xTotal + boxRating.widthTotal * 0.5f - btnLater.widthTotal * 0.5f;
				btnNo.x = boxRating.xTotal + boxRating.widthTotal * 0.5f - btnNo.widthTotal * 0.5f;

				windowTitle.y = 20 * GUIHelpers.defaultScale;
				btnYes.y = 360 * GUIHelpers.defaultScale;
				btnLater.y = btnYes.y + btnYes.heightTotal + 3 * GUIHelpers.defaultScale;
				btnNo.y = btnLater.y + btnLater.heightTotal + 3 * GUIHelpers.defaultScale;
				cascaoAnimation.x = boxRating.xTotal + boxRating.widthTotal * 0.5f - (130f * GUIHelpers.defaultScale);
				cascaoAnimation.y = btnYes.y - (240f * GUIHelpers.defaultScale);
				
				// The "rating" animation is shown here but is only played by PlayCascaoAnimation
				// once the slide-in tween completes.
				cascaoAnimation.Show ("rating", 0);

				screenContainer = GUIManager.instance.AddContainer ();
				screenContainer.AddChild (boxRating, false);
				screenContainer.AddChild (btnYes, false);
				screenContainer.AddChild (btnLater, false);
				screenContainer.AddChild (btnNo, false);
				screenContainer.AddChild (windowTitle, false);
				screenContainer.AddChild (cascaoAnimation, false);
				// Offsetting by half the box size and anchoring at xPercent 0.5 centres the box
				// horizontally. yPercent 2.0 is the start point that Show tweens to 0.5 and Hide
				// tweens back to.
				screenContainer.x = -boxRating.widthTotal * 0.5f;
				screenContainer.y = -boxRating.heightTotal * 0.5f;
				screenContainer.xPercent = 0.5f;
				screenContainer.yPercent = 2.0f;		
				
				blackOverlay = GUIManager.instance.AddButton (guiSheet, Glossary.Get ("btn_yes"), new GUIValues (-0.5f, 0f, -0.5f, 0f), 
						new GUIValues (2, 0, 2, 0));
				// The overlay starts fully transparent on draw layer 0 below the box, and Show
				// fades it to alpha 0.5. Its click callback only logs.
				blackOverlay.color = new Color (0f, 0f, 0f, 0.5f);
				blackOverlay.alpha = 0f;
				blackOverlay.drawLayer = 0;
				blackOverlay.AddCallback (delegate(GUIButton a, object b) {
						Debug.Log ("Click blocked.");
				});

				//screen btn callbacks
				btnYes.AddCallback (delegate(GUIButton a, object b) {
						ReviewRequest.instance.DoAskForReview ();
						PlayerPrefsManager.instance.SetRatingState (PlayerPrefsManager.RatingState.RATED);
						Hide ();
				});
				btnLater.AddCallback (delegate(GUIButton a, object b) {
						//1 day from now.
						string strTemp = DateTimeUtils.StringFromDate (System.DateTime.Now.AddDays (1d));
						PlayerPrefsManager.instance.SetReminderDate (strTemp);
						PlayerPrefsManager.instance.SetRatingState (PlayerPrefsManager.RatingState.REMINDME);
						Hide ();
				});
				btnNo.AddCallback (delegate(GUIButton a, object b) {
						PlayerPrefsManager.instance.SetRatingState (PlayerPrefsManager.RatingState.DONT_ASK);
						Hide ();
				});

				GUIHelpers.instance.AddClickFeedbackToButton (btnYes);
				GUIHelpers.instance.AddClickFeedbackToButton (btnLater);
				GUIHelpers.instance.AddClickFeedbackToButton (btnNo);

				created = true;
		}

		public void Show ()
		{
				if (created) {
						TweenParms parms = new TweenParms ();
						// Both tweens wait 1 s and then run for 0.5 s; the ids let Destroy kill
						// them by name.
						parms.Id ("RatingScreen");
						parms.Prop ("yPercent", 0.5f);
						// The character's animation starts only after the box has arrived.
						parms.OnComplete (PlayCascaoAnimation);
						parms.Ease (EaseType.EaseOutBack);		
						parms.Delay (1.0f);
						HOTween.To (screenContainer, 0.5f, parms);
						parms = new TweenParms ();
						parms.Id ("RatingScreen_blackOverlay");
						parms.Prop ("alpha", 0.5f);
						parms.Delay (1.0f);
						HOTween.To (blackOverlay, 0.5f, parms);
						// opened is set when the tween starts rather than when it ends, so Hide
						// also works while the box is still sliding in.
						opened = true;
				}
		}

		public void Hide ()
		{
				if (opened) {
						TweenParms parms = new TweenParms ();
						parms.Id ("RatingScreen");
						parms.Prop ("yPercent", 2.0f);
						parms.Ease (EaseType.EaseInBack);
						// Destroy runs only after the 0.5 s slide-out ends, so the pieces stay
						// until they have moved away.
						parms.OnComplete (Destroy);
						HOTween.To (screenContainer, 0.5f, parms);
						parms = new TweenParms ();
						parms.Id ("RatingScreen_blackOverlay");
						parms.Prop ("alpha", 0f);
						HOTween.To (blackOverlay, 0.5f, parms);
						opened = false;
				}
		}

		private void PlayCascaoAnimation ()
		{
				cascaoAnimation.Play ("rating", 0);
				// Subscribes after starting "rating", so the completion that follows hands over to
				// the "pisca" animation.
				cascaoAnimation.OnAnimationComplete += PlayCascaoBlinkAnimation;
		}

		private void PlayCascaoBlinkAnimation (GUIAnimatedSprite sender)
		{
				// Unsubscribes first so the hand-over happens only once, even when the next
				// animation also completes.
				cascaoAnimation.OnAnimationComplete -= PlayCascaoBlinkAnimation;
				cascaoAnimation.Play ("pisca", -1);
		}
}

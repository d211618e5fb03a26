/*
 * Builds the mission banner for the level objective and updates it during play. CreateGUI makes a
 * container holding a stretched middle sprite and lets the objective's builder size and place that
 * middle and add its contents. It then attaches left and right caps to the middle's final bounds
 * and slides the container in. The time objective also builds its own three-piece box, with a
 * clock and a countdown, in a second container. The Update methods change only the text or the
 * progress line built for the active objective.
 */
using UnityEngine;
using Holoville.HOTween;
public class MissionGUI
{
	private GUISprite boxMiddle;
	private GUISprite boxLeft;
	private GUISprite boxRight;
    
    // box with time
    private GUISprite timeBoxMiddle;
	private GUISprite timeBoxLeft;
	private GUISprite timeBoxRight;
	
	private GUIContainer box;
    private GUIContainer timeBox;
	
	private GUITextObject missionText;
	

    // progress bar
	private GUISprite cascaoIcon;
	private GUISprite lineFill;
	private GUISprite lineTrack;

	/// <summary>
	/// The distance between the start circle's center and the end icon's center; the progress line
	/// covers this width at 100%.
	/// </summary>
	private float totalLinesWidth;

	/// <summary>
	/// Kept so that UpdateCoinsMission ignores calls for other objective types.
	/// </summary>
	private ObjectiveEnum objectiveType;
	
	public void CreateGUI( ObjectiveEnum type, int param )
	{
		objectiveType = type;
		
		box = GUIManager.instance.AddContainer("MissionBox");
		
		boxMiddle = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "objective_bar_middle", new GUIValues(0,Screen.width,0,0));
		// Trims 10 units from each side of the middle piece's source rectangle before it is
		// stretched.
		Rect uv = boxMiddle.GetUV();
        uv.x += 10;
        uv.width -= 20;
        boxMiddle.SetUV(uv);
		boxMiddle.scale = GUIHelpers.instance.innerScale;
        // Starts one height past Screen.height. The relative tween at the end moves the box by -2
        // × height, e.g. from 770 to 670 for height 50 on a 720-high screen.
        boxMiddle.y = Screen.height + boxMiddle.height;
		boxMiddle.drawLayer = 0;
		box.AddChild(boxMiddle,true);
		
		// TIME builds both the progress line and the separate clock box; a type not listed leaves
		// only the bare middle piece.
		switch (type) {
		case ObjectiveEnum.COLLECT_COINS:
			CreateCoinsMission(param);
			break;
		case ObjectiveEnum.FINISH_LINE:
			CreateEndLevelMission();
			break;
		case ObjectiveEnum.TIME:
			CreateEndLevelMission();
			CreateTimeMission(param);
			break;
		default:
			break;
		}
		
        // The caps are added after the switch because the builders set boxMiddle's final x and
        // width; the left cap ends exactly where the middle begins.
        boxLeft = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "objective_bar_left", new GUIValues(0, Screen.width, 0, 0));
		boxLeft.scale = GUIHelpers.instance.innerScale;
		boxLeft.drawLayer = 0;
		boxLeft.y = boxMiddle.y;
		boxLeft.x = boxMiddle.x - boxLeft.widthTotal;
		box.AddChild(boxLeft,true);
		
		uv = boxLeft.GetUV();
        // Drops one unit from the edge that touches the middle piece; the right cap below shifts
        // its x by one for the same edge.
        uv.width--;
        boxLeft.SetUV(uv);

        boxRight = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "objective_bar_right", new GUIValues(0, Screen.width, 0, 0));
        boxRight.scale = GUIHelpers.instance.innerScale;
		boxRight.drawLayer = 0;
		boxRight.y = boxMiddle.y;
		boxRight.x = boxMiddle.x+boxMiddle.widthTotal;
		box.AddChild(boxRight,true);
        
		uv = boxRight.GetUV();
        uv.x++;
        boxRight.SetUV(uv);


        TweenParms parms = new TweenParms();
        parms.Prop("y", boxMiddle.height * -2f, true);
        parms.Ease(EaseType.EaseOutExpo);
        HOTween.To(box, 0.2f, parms);
		
	}

    private void CreateTimeMission( int param )
    {

        timeBox = GUIManager.instance.AddContainer("MissionTimeBox",new GUIValues(
				                                                                          0,
				                                                                          0,
				                                                                          1,
				                                                                          0));

        timeBoxLeft = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "objective_bar_left");
        // These sprites are sized by multiplying width and height instead of setting scale.
        timeBoxLeft.width *= GUIHelpers.instance.innerScale;
        timeBoxLeft.height *= GUIHelpers.instance.innerScale;
        timeBoxLeft.drawLayer = 0;
        timeBox.AddChild(timeBoxLeft);

        Rect uv = timeBoxLeft.GetUV();
        uv.width--;
        timeBoxLeft.SetUV(uv);


        timeBoxMiddle = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "objective_bar_middle", new GUIValues(0, timeBoxLeft.x + timeBoxLeft.widthTotal, 0, 0));

        // The middle has a fixed width of 140 scaled units, whatever the text length.
        timeBoxMiddle.width = 140 * GUIHelpers.instance.innerScale;
        timeBoxMiddle.height *= GUIHelpers.instance.innerScale;
        timeBoxMiddle.drawLayer = 0;
        timeBox.AddChild(timeBoxMiddle);

        uv = timeBoxMiddle.GetUV();
        uv.x += 10;
        uv.width -= 20;
        timeBoxMiddle.SetUV(uv);



        GUISprite timeIcon = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "objective_clock", new GUIValues(0, timeBoxMiddle.x + 10 * GUIHelpers.instance.innerScale, 0, 0));
        timeIcon.width *= GUIHelpers.instance.innerScale;
        timeIcon.height *= GUIHelpers.instance.innerScale;
        timeIcon.drawLayer = 1;

        // Centered vertically in the middle piece, then raised 5 scaled units.
        timeIcon.y = (timeBoxMiddle.height - timeIcon.height) * 0.5f - 5f * GUIHelpers.instance.innerScale;

        timeBox.AddChild(timeIcon);

        // param is in seconds: 95 gives "1:35", with unpadded minutes and two-digit seconds.
        string timeLimit = string.Format("{0}:{1}", (param / 60).ToString(), (param % 60).ToString("00"));

        missionText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_36_GAME, timeLimit, new GUIValues(0, timeIcon.x + timeIcon.widthTotal, 0, 0), GUIHelpers.instance.innerScale * 0.8f, new GUIValues(1, 0, 1, 0));
        missionText.tint = new Color(1, 0.894117653f, 0, 1);

        missionText.y = (timeBoxMiddle.heightTotal - missionText.textHeight) * 0.5f - 5f * GUIHelpers.instance.innerScale;

        timeBox.AddChild(missionText);

        timeBoxRight = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "objective_bar_right", new GUIValues(0, timeBoxMiddle.x + timeBoxMiddle.widthTotal, 0, 0));
        timeBoxRight.scale = GUIHelpers.instance.innerScale;
        timeBoxRight.drawLayer = 0;
        timeBox.AddChild(timeBoxRight);

        uv = timeBoxRight.GetUV();
        uv.x++;
        timeBoxRight.SetUV(uv);

        // Centers the whole group: its width runs from the left cap's x to the right cap's far
        // edge, so a 300-wide group on a 1280-wide screen gets x = 490.
        timeBox.x = (Screen.width - (timeBoxRight.x + timeBoxRight.widthTotal - timeBoxLeft.x)) * 0.5f;

        TweenParms parms = new TweenParms();
        parms.Prop("y", timeBoxMiddle.height * -2f, true);
        parms.Ease(EaseType.EaseOutExpo);
        HOTween.To(timeBox, 0.2f, parms);

    }

    public void UpdateTimeMission( float newTime )
	{
        // Negative time is clamped, so the display stops at "00:00".
        if (newTime < 0)
            newTime = 0;

        // Both parts are padded here: 95.7 seconds shows "01:35".
        missionText.text = string.Format("{0}:{1}", Mathf.Floor(newTime / 60).ToString("00"), Mathf.Floor(newTime % 60).ToString("00"));
	}
	
	private void CreateCoinsMission( int param )
	{
		// Starts at zero of param, e.g. "0/50"; the target is stored only in this text.
		missionText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_36_GAME, string.Format( "0/{0}" , param.ToString() ),new GUIValues(0,Screen.width,0,0));
		missionText.tint = new Color(1, 0.894117653f, 0, 1);
		missionText.fontScale = GUIHelpers.instance.innerScale * 0.8f;
		missionText.y = boxMiddle.y + boxMiddle.height / 2 - missionText.textHeight * 0.65f;
		missionText.x = Screen.width / 2 - missionText.textWidth / 2;
		
		GUISprite coinIcon = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "moeda_interface", new GUIValues(0,Screen.width,0,0));
		coinIcon.scale = GUIHelpers.instance.innerScale * 0.9f;
		coinIcon.x = missionText.x - coinIcon.width;
		coinIcon.y = missionText.y - coinIcon.height * 0.12f;
		coinIcon.drawLayer = 1;
		box.AddChild(coinIcon,true);
		
		// The middle spans the icon and the text plus 10%: text 80 wide and icon 40 wide give 132,
		// starting at the icon's x.
		boxMiddle.width = (missionText.textWidth + coinIcon.width) * 1.1f;
		boxMiddle.x = coinIcon.x;
		
		box.AddChild(missionText,true);
	}

	public void UpdateCoinsMission (int totalCoins)
	{
		if (objectiveType == ObjectiveEnum.COLLECT_COINS) {
			// The target after '/' is read back from the current text: "12/50" with totalCoins 13
			// becomes "13/50".
			string[] parsedText = missionText.text.Split( '/' );
			
			missionText.text = string.Format( "{0}/{1}",totalCoins,parsedText[ 1 ] );
		}	
	}
	
	private void CreateEndLevelMission( )
	{
		// A fixed 300 scaled units wide, centered on screen.
		boxMiddle.width = 300 * GUIHelpers.instance.innerScale;
		boxMiddle.x = (Screen.width - boxMiddle.width) * 0.5f;
		
		GUISprite objective = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "objective_end",new GUIValues(0,Screen.width,0,0));
		objective.scale = GUIHelpers.instance.innerScale;
		objective.drawLayer = 3;
		// The end icon sits 10 scaled units inside the right edge; the circle below sits 10 units
		// inside the left edge.
		objective.x = boxMiddle.x + boxMiddle.width - objective.width - 10 * GUIHelpers.instance.innerScale;
		objective.y = boxMiddle.y + (boxMiddle.height - objective.height ) * 0.5f;
		box.AddChild(objective,true);
		
		GUISprite objectiveCircle = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "objective_circle_casca",new GUIValues(0,Screen.width,0,0));
		objectiveCircle.scale = GUIHelpers.instance.innerScale;
		objectiveCircle.drawLayer = 3;
		objectiveCircle.x = boxMiddle.x + 10 * GUIHelpers.instance.innerScale;
		objectiveCircle.y = boxMiddle.y + (boxMiddle.height - objectiveCircle.height ) * 0.5f;
		box.AddChild(objectiveCircle,true);
		
		cascaoIcon = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "objective_casca",new GUIValues(0,Screen.width,0,0));
		cascaoIcon.scale = GUIHelpers.instance.innerScale;
		cascaoIcon.drawLayer = 4;
		cascaoIcon.x = objectiveCircle.x + (objectiveCircle.width - cascaoIcon.width ) * 0.5f;
		cascaoIcon.y = boxMiddle.y + (boxMiddle.height - cascaoIcon.height ) * 0.5f;
		box.AddChild(cascaoIcon,true);

		// Measured center to center, so 0% starts at the circle's center and 100% ends at the end
		// icon's center.
		totalLinesWidth = objective.x + objective.width * 0.5f - (objectiveCircle.x + objectiveCircle.width * 0.5f);
		lineTrack = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "objective_way_line",new GUIValues(0,Screen.width,0,0));	
		lineTrack.scale = GUIHelpers.instance.innerScale;
		lineTrack.drawLayer = 1;
		lineTrack.x = objectiveCircle.x + objectiveCircle.width * 0.5f;
		lineTrack.y = boxMiddle.y + (boxMiddle.height - lineTrack.height ) * 0.5f;	
		lineTrack.width = totalLinesWidth;
		box.AddChild(lineTrack,true);
		
		lineFill = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "objective_way_yellow",new GUIValues(0,Screen.width,0,0));
		lineFill.scale = GUIHelpers.instance.innerScale;
		lineFill.drawLayer = 2;
		lineFill.x = lineTrack.x;
		lineFill.y = lineTrack.y + (lineTrack.height - lineFill.height ) * 0.5f;	
		// Starts empty; UpdateEndLevelMission grows it.
		lineFill.width = 0;
		lineFill.ShrinkUV(2);
		box.AddChild(lineFill,true);
	}
	
	public void UpdateEndLevelMission (float percentage)
	{
		// Only values above 1 are clamped.
		if( percentage > 1 )
			percentage = 1;
		
		// lineFill is null for the coins objective, so this does nothing there; it also skips the
		// update when the width would not change.
		if (lineFill != null && lineFill.width != totalLinesWidth * percentage) {
			
			lineFill.width = totalLinesWidth * percentage;
			
			// Keeps the icon centered on the end of the fill: totalLinesWidth 200 and percentage
			// 0.25 give width 50 and icon x = lineFill.x + 50 - half the icon width.
			cascaoIcon.x = lineFill.x + lineFill.width - cascaoIcon.width/2;
		}
	}
}

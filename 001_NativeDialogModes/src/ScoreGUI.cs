/*
 * Draws the score bar with three stars and updates it as the score changes. CreateGUI builds the
 * frame, empty bar, fill, stars and text off screen to the left and slides them all in with one
 * relative x tween. It sets star thresholds at 25%, 50% and 75% of the level's max score.
 * SetScoreText rewrites the eight-digit text, lights at most one star per call, and sizes the fill
 * so each third of the bar fills between consecutive thresholds.
 */
using UnityEngine;
using Holoville.HOTween;

public class ScoreGUI
{
	
	/// <summary>
	/// A float, so the fill divisions in SetScoreText use floating point.
	/// </summary>
	float maxStars = 3; 
	
	GUISprite scoreFront;
	GUISprite scoreBack;
	GUISprite scoreFill;
	
	GUISprite[] stars;
	
	SoundObject[] starsSounds;
	
	GUITextObject scoreText;
	
	int[] scoreToStarValues; 
	/// <summary>
	/// Reads actualStars, which is also public and writable.
	/// </summary>
	public int numberOfStars{
		get { 
			return this.actualStars;
		}
	}
	
	public int actualStars;
	
	/// <summary>
	/// Fill width once all three stars are lit: 98.5% of the empty bar's width.
	/// </summary>
	float scoreMaxFill;
	
	public ScoreGUI ()
	{
	}
	
	public void CreateGUI()
	{
		//Calcula o valor da estrela
		
		scoreFront = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "progress_bar_score", new GUIValues(0,Screen.width,0,0));
		scoreFront.scale = GUIHelpers.instance.innerScale;
		scoreFront.y = Screen.height * 0.01f;
		// Starts two frame widths off screen. The relative tween adds 1% of screen width plus two
		// widths, landing at 1% of screen width.
		scoreFront.x = -scoreFront.width * 2;
		scoreFront.drawLayer = 2;
		
		
		scoreBack = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "progress_bar_empty", new GUIValues(0,Screen.width,0,0));
		scoreBack.scale = GUIHelpers.instance.innerScale;
		scoreBack.x = scoreFront.x + scoreBack.width * 0.01f; 
		scoreBack.y = scoreFront.y + scoreFront.height - scoreBack.height * 1.125f;
		scoreBack.drawLayer = 0;
		
		scoreFill = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "progress_bar_fill", new GUIValues(0,Screen.width,0,0));
		scoreFill.scale = GUIHelpers.instance.innerScale;
		scoreFill.x = scoreBack.x + scoreBack.width * 0.01f;
		scoreFill.y = scoreBack.y + scoreFill.height * 0.05f;
		scoreFill.width = 0;
		scoreFill.drawLayer = 1;
		
		scoreMaxFill = scoreBack.width * 0.985f;
		
		stars = new GUISprite[3];
		
		float offsetX = scoreFront.x + scoreFront.width * 0.26f;
		for(int i = 0; i < stars.Length; i++) {
			stars[i] = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "star_off", new GUIValues(0,Screen.width,0,0));		  
			stars[i].scale = GUIHelpers.instance.innerScale;
			stars[i].x = offsetX;
			stars[i].y = scoreFront.y + scoreFront.height - stars[i].height * 0.55f;
			stars[i].drawLayer = 3;
			// Stars start at 26% of the frame's width and are 31.5% apart.
			offsetX += scoreFront.width * 0.315f;
			
		}
		
		starsSounds = new SoundObject[3];
		starsSounds[0] = SoundManager.instance.CreateSound(EnumSounds.STAR_1);
		starsSounds[1] = SoundManager.instance.CreateSound(EnumSounds.STAR_2);
		starsSounds[2] = SoundManager.instance.CreateSound(EnumSounds.STAR_3);
		
		scoreText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_24_GAME,"00000000",
			new GUIValues(0,scoreFront.x,0,scoreFront.y + 5 * GUIHelpers.instance.innerScale),GUIHelpers.instance.innerScale);
		
		
		TweenParms scoreTween = new TweenParms();
		scoreTween.Ease(EaseType.EaseOutExpo);
		scoreTween.Delay(0.1f);
		scoreTween.Prop("x",Screen.width * 0.01f + scoreFront.width * 2,true);
		
		//Load to top of screen
		HOTween.To(scoreFront,0.2f,scoreTween);
		HOTween.To(scoreBack,0.2f,scoreTween);
		HOTween.To(scoreFill,0.2f,scoreTween);
		for(int i = 0; i < stars.Length; i++) {
			HOTween.To(stars[i],0.2f,scoreTween);
		}
		
		HOTween.To(scoreText,0.2f,scoreTween);
		
		// With levelMaxScore 1000, the thresholds are 250, 500 and 750.
		int goldScore = ScoreController.instance.levelMaxScore;
		
		//Do not add golden star limit as 100%, it looks weird
		scoreToStarValues = new int[]{
			Mathf.RoundToInt(goldScore * 0.25f),
			Mathf.RoundToInt(goldScore * 0.50f),
			Mathf.RoundToInt(goldScore * 0.75f)
		};
		
		actualStars = 0;

	}
	
	float currentScore;
	
	float _middlePercentage;
	float _basePercentage;
	
	public void SetScoreText(int score) { 
		// The text is rebuilt only when the score differs from the last one shown.
		if(this.currentScore != score) {
			this.currentScore = score;
			scoreText.text = string.Format("{0:00000000}",score);
		}
		
		if(actualStars<maxStars) {
			// The score must strictly exceed the threshold. Only one star lights per call, so a
			// jump past two thresholds lights the second star on a later call.
			if(score > scoreToStarValues[actualStars]) {		
				TurnOnSprite(actualStars);
				this.actualStars++;
				
				// After the third star, the fill snaps to full and the guard above skips all later
				// fill updates.
				if(actualStars == maxStars) {
					scoreFill.width = scoreMaxFill;
					return;
				}
			}
			
			if(actualStars == 0) {
				// With scoreMaxFill 300, threshold 250 and score 125: 100 * 125 / 250 = 50.
				_middlePercentage = (scoreMaxFill / maxStars) * score / scoreToStarValues[actualStars];
			}
			else {
				// With thresholds 250 and 500, one star lit and score 375: middle = 100 * 125 /
				// 250 = 50, plus base 100, gives width 150.
				_middlePercentage = (scoreMaxFill / maxStars) * (score-scoreToStarValues[actualStars-1]) / (scoreToStarValues[actualStars] - scoreToStarValues[actualStars-1]);
				
			}
			
			_basePercentage = (scoreMaxFill / maxStars) * actualStars;
			
			scoreFill.width = _basePercentage + _middlePercentage;
		}
	}
	
	public void TurnOnSprite(int starIndex)
	{		
		// Replaces the sprite with star_on at the same screen position and plays that star's
		// sound; starIndex must be 0–2.
		GUIValues position = stars[starIndex].screenPosition;
		GUIManager.instance.RemoveSprite(stars[starIndex]);
		stars[starIndex] = null;
	
		stars[starIndex] = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "star_on", position);
		stars[starIndex].scale = GUIHelpers.instance.innerScale;
		stars[starIndex].drawLayer = 3;
		
		//Play Star Sound
		starsSounds[starIndex].Play();
		
	}
	
}

/*
 * Shows an animated hand sprite for the jump, jump-hold and slide tutorials. Each Start method
 * creates the hand, replacing any existing one, and builds a press and a release TweenParms whose
 * OnComplete callbacks start each other. The hand therefore loops press and release until
 * EndTutorial kills its tweens and removes it. Every Stop method and a scene change lead to
 * EndTutorial.
 */
using Holoville.HOTween;
using UnityEngine;

public class TutorialGUI 
{
	CascaoController cascaoController;
	GUISprite handSprite;
	TweenParms clickUpParams;
	TweenParms clickDownParams;

	public TutorialGUI(CascaoController pCascaoController)
	{
		cascaoController = pCascaoController;
	}

	void CreateHandSprite(GUIValues pPosition, bool pFlipped)
	{
		// Only one hand exists at a time; an earlier tutorial is ended first.
		if(handSprite != null)
			EndTutorial();
		
		handSprite = GUIManager.instance.AddSprite(GUISheetsEnum.INGAMEINTERFACE_LAYER1, "mao_game", pPosition);

		// Draws the hand at 70% of a 199×237 size scaled by defaultScale, the same size the
		// release tween returns to.
		handSprite.width = 199f * GUIHelpers.defaultScale * 0.7f;
		handSprite.height = 237f * GUIHelpers.defaultScale * 0.7f;

		if(pFlipped)
			handSprite.orientation = GUIEnums.GUISpriteOrientation.HORIZONTAL_FLIP;

		// DestroyMe removes itself from this event when the scene changes.
		SceneChanger.OnSceneChange += DestroyMe;
	}

	void DestroyMe()
	{
		SceneChanger.OnSceneChange -= DestroyMe;
		EndTutorial();
	}

	public void StartJumpTutorial()
	{
		// GUIValues(0.15, 0, 0.5, 0) places the hand 15% across and halfway down, mirrored. The
		// slide tutorial uses 85% and no flip.
		CreateHandSprite(new GUIValues(0.15f, 0f, 0.5f, 0f), true);

		float moveOffset = 100f * GUIHelpers.defaultScale;

		handSprite.x = -moveOffset * 0.7f;

		clickUpParams = new TweenParms();
		clickUpParams.Prop("width", 199f * GUIHelpers.defaultScale * 0.7f);
		clickUpParams.Prop("height", 237f * GUIHelpers.defaultScale * 0.7f);
		clickUpParams.Prop("y", 0);
		clickUpParams.Prop("x", -moveOffset * 0.7f);
		clickUpParams.Ease(EaseType.EaseOutExpo);
		clickUpParams.OnComplete(ClickDown);

		clickDownParams = new TweenParms();
		// The press shrinks the hand to 50% and moves it 100 scaled px down. At scale 1, width
		// goes from 139.3 to 99.5 and height from 165.9 to 118.5, then release restores them.
		clickDownParams.Prop("width", 199f * GUIHelpers.defaultScale * 0.5f);
		clickDownParams.Prop("height", 237f * GUIHelpers.defaultScale * 0.5f);
		clickDownParams.Prop("y", 100f * GUIHelpers.defaultScale);
		clickDownParams.Prop("x", -moveOffset * 0.5f);
		clickDownParams.Ease(EaseType.EaseInExpo);
		clickDownParams.OnComplete(ClickUp);

		ClickDown();
	}

	public void StartJumpHoldTutorial()
	{
		CreateHandSprite(new GUIValues(0.15f, 0f, 0.5f, 0f), true);

		float moveOffset = 100f * GUIHelpers.defaultScale;

		handSprite.x = -moveOffset * 0.7f;

		clickUpParams = new TweenParms();
		clickUpParams.Prop("width", 199f * GUIHelpers.defaultScale * 0.7f);
		clickUpParams.Prop("height", 237f * GUIHelpers.defaultScale * 0.7f);
		clickUpParams.Prop("y", 0);
		clickUpParams.Prop("x", -moveOffset * 0.7f);
		// The one-second delay before release keeps the hand pressed down, which is the only
		// difference from the jump tutorial.
		clickUpParams.Delay(1f);
		clickUpParams.Ease(EaseType.EaseOutExpo);
		clickUpParams.OnComplete(ClickDown);

		clickDownParams = new TweenParms();
		clickDownParams.Prop("width", 199f * GUIHelpers.defaultScale * 0.5f);
		clickDownParams.Prop("height", 237f * GUIHelpers.defaultScale * 0.5f);
		clickDownParams.Prop("y", 100f * GUIHelpers.defaultScale);
		clickDownParams.Prop("x", -moveOffset * 0.5f);
		clickDownParams.Ease(EaseType.EaseInExpo);
		clickDownParams.OnComplete(ClickUp);

		ClickDown();
	}

	public void StartSlideTutorial()
	{
		StartSlideTutorialHand();
	}

	void StartSlideTutorialHand()
	{
		CreateHandSprite(new GUIValues(0.85f, 0f, 0.5f, 0f), false);

		float moveOffset = 100f * GUIHelpers.defaultScale;

		handSprite.x = -moveOffset * 0.7f;

		clickUpParams = new TweenParms();
		clickUpParams.Prop("width", 199f * GUIHelpers.defaultScale * 0.7f);
		clickUpParams.Prop("height", 237f * GUIHelpers.defaultScale * 0.7f);
		clickUpParams.Prop("y", 0);
		clickUpParams.Prop("x", -moveOffset * 0.7f);
		clickUpParams.Ease(EaseType.EaseOutExpo);
		clickUpParams.OnComplete(ClickDown);

		clickDownParams = new TweenParms();
		clickDownParams.Prop("width", 199f * GUIHelpers.defaultScale * 0.5f);
		clickDownParams.Prop("height", 237f * GUIHelpers.defaultScale * 0.5f);
		clickDownParams.Prop("y", 100f * GUIHelpers.defaultScale);
		clickDownParams.Prop("x", -moveOffset * 0.5f);
		clickDownParams.Ease(EaseType.EaseInExpo);
		clickDownParams.OnComplete(ClickUp);

		ClickDown();
	}

	void ClickUp()
	{
		// Each phase lasts 0.4 s and its OnComplete starts the other phase, so the loop has no end
		// of its own.
		HOTween.To(handSprite, 0.4f, clickUpParams);
	}

	void ClickDown()
	{
		HOTween.To(handSprite, 0.4f, clickDownParams);
	}

	public void StopJumpTutorial()
	{
		EndTutorial();
	}

	public void StopJumpHoldTutorial()
	{
		EndTutorial();
	}

	public void StopSlideTutorial()
	{
		EndTutorial();
	}

	void EndTutorial()
	{
		if(handSprite != null)
		{
			// Killing the tweens first stops the press/release chain before the sprite is removed.
			HOTween.Kill(handSprite);
			GUIManager.instance.RemoveSprite(handSprite);
		}

		handSprite = null;
		clickUpParams = null;
		clickDownParams = null;
	}
}

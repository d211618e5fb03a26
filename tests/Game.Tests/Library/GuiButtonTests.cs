using System.Collections.Generic;
using GUIEnums;
using UnityEngine;
using Xunit;

// L2: GUIButton callbacks, states, control and visibility groups, driven by touches as a player makes them.
public class GuiButtonTests
{
	static List<string> calls;

	// A 100x50 button at GUI (100, 100), so screen y 618..668 from the bottom; pressing shows "play_down".
	static GUIButton MakeButton(GUIManager gui, GUIControlGroups group)
	{
		GUIButton button = gui.AddButton(Gui.S0, "play", new GUIValues(0, 100, 0, 100));
		button.AddSpriteState("play_down", ButtonState.CLICKED);
		button.controlGroup = group;
		foreach (CallbackType type in new[] { CallbackType.BEGAN, CallbackType.ENDED, CallbackType.CLICK })
			button.AddCallback((sender, p) => calls.Add(group + " " + p), type, type.ToString().ToLower());
		return button;
	}

	static GUIManager MakeScene()
	{
		calls = new List<string>();
		GUIManager gui = Gui.Make(Gui.Atlas("play 0 0 100 50", "play_down 0 64 100 50"));
		Gui.MakeInput();
		return gui;
	}

	static void Tap(float x, float y)
	{
		Gui.Finger(TouchPhase.Began, x, y);
		Gui.Finger(TouchPhase.Ended, x, y);
	}

	[Fact]
	public void TouchInsideFiresBeganEndedAndClickWithTheirParametersAndShowsThePressedState()
	{
		EngineHost.Reset();
		GUIManager gui = MakeScene();
		GUIButton button = MakeButton(gui, GUIControlGroups.DEFAULT);
		EngineHost.Step();

		Gui.Finger(TouchPhase.Began, 150, 640);
		Assert.Equal(new[] { "DEFAULT began" }, calls);
		Assert.True(button.normalState.sprite.hidden);
		Gui.AssertAt(100, 100, 100, 50, button.clickedState.sprite);

		Gui.Finger(TouchPhase.Ended, 150, 640);
		Assert.Equal(new[] { "DEFAULT began", "DEFAULT ended", "DEFAULT click" }, calls);
		Assert.True(button.clickedState.sprite.hidden);
		Gui.AssertAt(100, 100, 100, 50, button.normalState.sprite);
		Gui.AssertNoErrors();
	}

	// A release outside ends the touch on the button but is no click; a press that began outside is no click either.
	[Fact]
	public void ReleaseOutsideGivesEndedButNoClick()
	{
		EngineHost.Reset();
		GUIManager gui = MakeScene();
		GUIButton button = MakeButton(gui, GUIControlGroups.DEFAULT);
		EngineHost.Step();

		Gui.Finger(TouchPhase.Began, 150, 640);
		Gui.Finger(TouchPhase.Moved, 400, 300);
		Gui.Finger(TouchPhase.Ended, 400, 300);
		Assert.Equal(new[] { "DEFAULT began", "DEFAULT ended" }, calls);

		Gui.Finger(TouchPhase.Began, 400, 300);
		Gui.Finger(TouchPhase.Ended, 150, 640);
		Assert.Equal(new[] { "DEFAULT began", "DEFAULT ended", "DEFAULT ended" }, calls);
		Gui.AssertNoErrors();
	}

	// Only buttons of enabled control groups react; exclusive and all-disabled states are restored to what they were.
	[Fact]
	public void ControlGroupsDecideWhatReactsAndAreRestoredAfterExclusiveOrAllDisabled()
	{
		EngineHost.Reset();
		GUIManager gui = MakeScene();
		MakeButton(gui, GUIControlGroups.MAINMENUBUTTONS);
		GUIButton popup = MakeButton(gui, GUIControlGroups.PAUSEGAME);
		popup.y = 300;   // GUI y 300: screen y 418..468
		EngineHost.Step();

		gui.SetControlGroupState(GUIControlGroups.MAINMENUBUTTONS, false);
		Tap(150, 640);
		Tap(150, 440);
		Assert.Equal(new[] { "PAUSEGAME began", "PAUSEGAME ended", "PAUSEGAME click" }, calls);

		calls.Clear();
		gui.SetControlGroupState(GUIControlGroups.MAINMENUBUTTONS, true);
		gui.SetControlGroupState(GUIControlGroups.PAUSEGAME, false);
		gui.SetControlGroupExclusive(GUIControlGroups.PAUSEGAME);
		Tap(150, 640);
		Tap(150, 440);
		Assert.Equal(new[] { "PAUSEGAME began", "PAUSEGAME ended", "PAUSEGAME click" }, calls);

		calls.Clear();
		gui.RestoreControlGroupExclusive();
		Tap(150, 640);
		Tap(150, 440);
		Assert.Equal(new[] { "MAINMENUBUTTONS began", "MAINMENUBUTTONS ended", "MAINMENUBUTTONS click" }, calls);

		calls.Clear();
		gui.SetControlGroupsDisabled();
		Tap(150, 640);
		Tap(150, 440);
		Assert.Empty(calls);
		gui.RestoreControlGroupExclusive();
		Tap(150, 640);
		Assert.Equal(new[] { "MAINMENUBUTTONS began", "MAINMENUBUTTONS ended", "MAINMENUBUTTONS click" }, calls);
		Gui.AssertNoErrors();
	}

	// The game's ButtonOverHelper on a plain (NONE) button: a mouse tap runs the button's action once,
	// with the helper's parameters; once the helper is removed the action is back with them.
	[Fact]
	public void ButtonOverHelperRunsTheActionOnceATapAndGivesItBackWithItsParameters()
	{
		EngineHost.Reset();
		GUIManager gui = MakeScene();
		GUIButton button = gui.AddButton(Gui.S0, "play", new GUIValues(0, 100, 0, 100));
		GameObject data = new GameObject("data");
		button.AddCallback((sender, p) => calls.Add("action " + ReferenceEquals(p, data)), CallbackType.ENDED);
		ButtonOverHelper.AddCallback(button, data, ButtonOverType.NONE);
		EngineHost.Step();
		for (int i = 0; i < 2; i++)
		{
			EngineHost.SetMouse(150, 640, true);
			EngineHost.Step();
			EngineHost.SetMouse(150, 640, false);
			EngineHost.Step();
			Assert.Equal(new[] { "action True" }, calls);
			calls.Clear();
			ButtonOverHelper.RemoveCallback(button);
		}
		Gui.AssertNoErrors();
	}

	// A hidden visibility group hides its buttons' images; showing it again brings back only the current state's image.
	[Fact]
	public void VisibilityGroupHidesAndShowsItsButtons()
	{
		EngineHost.Reset();
		GUIManager gui = MakeScene();
		GUIButton button = MakeButton(gui, GUIControlGroups.DEFAULT);
		GUIButton other = MakeButton(gui, GUIControlGroups.DEFAULT);
		button.visibilityGroup = GUIVisibilityGroups.GROUP1;
		EngineHost.Step();

		gui.SetVisibilityGroupState(GUIVisibilityGroups.GROUP1, false);
		gui.UpdateGroupVisibility();
		Assert.True(button.normalState.sprite.hidden);
		Assert.True(button.clickedState.sprite.hidden);
		Assert.False(other.normalState.sprite.hidden);

		gui.SetVisibilityGroupState(GUIVisibilityGroups.GROUP1, true);
		gui.UpdateGroupVisibility();
		Assert.False(button.normalState.sprite.hidden);
		Assert.True(button.clickedState.sprite.hidden);
		Gui.AssertNoErrors();
	}
}

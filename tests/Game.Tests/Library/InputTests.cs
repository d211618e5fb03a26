using System.Collections.Generic;
using GUIEnums;
using UnityEngine;
using Xunit;

// L7: InsaneInputManager feeds the GUI (mouse as a touch, roll-over, typed keys) and gives the world
// the frames the GUI took nothing on; it also tells when the device is shaken.
public class InputTests
{
	[Fact]
	public void MouseRollsOverAndClicksTheGuiTypedKeysArriveWorldGetsTheRestAndShakeIsSeen()
	{
		EngineHost.Reset();
		GUIManager gui = Gui.Make(Gui.Atlas("play 0 0 100 50", "play_over 0 64 100 50"));
		Gui.World world = Gui.MakeInput();
		InsaneInputManager input = world.GetComponent<InsaneInputManager>();
		GUIButton button = gui.AddButton(Gui.S0, "play", new GUIValues(0, 100, 0, 100));
		button.AddSpriteState("play_over", ButtonState.OVER);
		List<string> calls = new List<string>();
		button.AddCallback((b, p) => calls.Add("over"), CallbackType.ROLL_OVER);
		button.AddCallback((b, p) => calls.Add("out"), CallbackType.ROLL_OUT);
		button.AddCallback((b, p) => calls.Add("click"), CallbackType.CLICK);
		EngineHost.Step();

		EngineHost.SetMouse(150, 640, false);
		EngineHost.Step();
		Assert.Equal(new[] { "over" }, calls);
		Assert.True(button.normalState.sprite.hidden);
		Gui.AssertAt(100, 100, 100, 50, button.overState.sprite);
		EngineHost.SetMouse(400, 300, false);
		EngineHost.Step();
		Assert.Equal(new[] { "over", "out" }, calls);
		Assert.True(button.overState.sprite.hidden);

		// A click on the button: the world misses the press frame only. A click elsewhere is the world's.
		int frames = world.frames;
		EngineHost.SetMouse(150, 640, true);
		EngineHost.Step();
		EngineHost.SetMouse(150, 640, false);
		EngineHost.Step();
		Assert.Single(calls.FindAll(c => c == "click"));
		Assert.Equal(frames + 1, world.frames);
		EngineHost.SetMouse(400, 300, true);
		EngineHost.Step();
		EngineHost.SetMouse(400, 300, false);
		EngineHost.Step();
		Assert.Single(calls.FindAll(c => c == "click"));
		Assert.Equal(frames + 3, world.frames);

		string typed = "";
		GUIInputManager.InputUpdate = () => typed += Input.inputString;
		EngineHost.SetKey(KeyCode.H, true);
		EngineHost.Step();
		EngineHost.SetKey(KeyCode.H, false);
		EngineHost.SetKey(KeyCode.I, true);
		EngineHost.Step();
		EngineHost.Step();
		GUIInputManager.InputUpdate = null;
		Assert.Equal("hi", typed);

		// One jolt of 1.5 g starts a shake; held still, it dies down within half a second.
		EngineHost.SetAcceleration(new Vector3(1.5f, 0, 0));
		EngineHost.Step();
		Assert.True(input.isShaking);
		EngineHost.Run(0.5f);
		Assert.False(input.isShaking);
		Gui.AssertNoErrors();
	}
}

/*
 * Two xUnit facts each reset the engine host, build a GUIManager from test atlases, add elements,
 * step frames and then check drawn rectangles or hidden flags, ending with a check that nothing
 * logged an error.
 */
using UnityEngine;
using Xunit;

// L1: GUIManager places, re-lays out, removes and clears what it holds.
public class GuiManagerTests
{
	[Fact]
	public void PlacesByScreenFractionPlusPixelsFollowsAScreenChangeAndRemovesOrClears()
	{
		EngineHost.Reset();
		GUIManager gui = Gui.Make(Gui.Atlas("box 0 0 100 50"), Gui.Font);
		// On the starting 1024x768 screen this lands at x = 0.5*1024 + 10 = 522 and y = 0.25*768 +
		// 20 = 212, drawn at its 100x50 atlas size.
		GUISprite box = gui.AddSprite(Gui.S0, "box", new GUIValues(0.5f, 10, 0.25f, 20));
		// The second GUIValues sets the size: half the screen width (512 px) by 30 px high.
		GUISprite bar = gui.AddSprite(Gui.S0, "box", GUIValues.zero, new GUIValues(0.5f, 0, 0, 30));
		GUIButton button = gui.AddButton(Gui.S0, "box", new GUIValues(0, 0, 0.5f, 0));
		GUITextObject text = gui.AddText(Gui.S1, "AV", new GUIValues(0, 0, 0, 100));
		EngineHost.Step();
		Gui.AssertAt(522, 212, 100, 50, box.sprite);
		Gui.AssertAt(0, 0, 512, 30, bar.sprite);
		Gui.AssertAt(0, 384, 100, 50, button.normalState.sprite);

		// Doubling the screen redoes the layout: the box moves to 1024 + 10 = 1034 and 384 + 20 =
		// 404, and the bar widens to 1024.
		EngineHost.SetScreenSize(2048, 1536);
		EngineHost.Step();
		Gui.AssertAt(1034, 404, 100, 50, box.sprite);
		Gui.AssertAt(0, 0, 1024, 30, bar.sprite);
		Gui.AssertAt(0, 768, 100, 50, button.normalState.sprite);

		Sprite buttonSprite = button.normalState.sprite;
		gui.RemoveSprite(box);
		gui.RemoveButton(button);
		EngineHost.Step();
		Assert.True(box.sprite.hidden);
		Assert.True(box.client == null);
		Assert.True(buttonSprite.hidden);
		Assert.False(bar.sprite.hidden);

		gui.ClearGUI();
		EngineHost.Step();
		Assert.True(bar.sprite.hidden);
		Assert.All(text.sprites, s => Assert.True(s.hidden));
		Gui.AssertNoErrors();
	}

	// A name the atlas lacks gives an empty sprite (nothing drawn) and the GUI goes on working.
	[Fact]
	public void MissingAtlasNameDrawsNothingAndTheRestStillWorks()
	{
		EngineHost.Reset();
		GUIManager gui = Gui.Make(Gui.Atlas("box 0 0 100 50"));
		// The unknown name comes before a valid one, so the box below shows that later additions
		// are still placed normally.
		GUISprite missing = gui.AddSprite(Gui.S0, "nope", new GUIValues(0, 10, 0, 10));
		GUIButton button = gui.AddButton(Gui.S0, "nope");
		GUISprite box = gui.AddSprite(Gui.S0, "box", new GUIValues(0, 10, 0, 10));
		EngineHost.Step();
		Assert.Equal(Vector2.zero, missing.sprite.uvDimensions);
		Assert.Equal(0f, Gui.OnScreen(missing.sprite).width);
		Assert.Equal(0f, Gui.OnScreen(button.normalState.sprite).width);
		Gui.AssertAt(10, 10, 100, 50, box.sprite);
		Gui.AssertNoErrors();
	}
}

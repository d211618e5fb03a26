using System.Collections.Generic;
using GUIEnums;
using UnityEngine;
using Xunit;

// L5: GUIScrollObject and GUIContainer move their children with them.
public class GuiScrollTests
{
	[Fact]
	public void ScrollFollowsADragOnItsAxisCarriesOnAndStopsAtTheEndAndContainerChildrenFollow()
	{
		EngineHost.Reset();
		GUIManager gui = Gui.Make(Gui.Atlas("row 0 0 100 200"));
		Gui.MakeInput();
		// A 300x200 view at GUI (0, 100) (screen y 468..668) over three rows: 600 px of content.
		GUIScrollObject list = gui.AddScrollObject("list", new GUIValues(0, 0, 0, 100), new GUIValues(0, 300, 0, 200), false);
		list.type = ScrollType.Y;
		GUISprite[] rows = new GUISprite[3];
		for (int i = 0; i < 3; i++)
		{
			rows[i] = gui.AddSprite(Gui.S0, "row", new GUIValues(0, 0, 0, 200 * i));
			list.AddChild(rows[i]);
		}
		// A button in the list beside the first row: a drag that starts on it cancels its click.
		GUIButton item = gui.AddButton(Gui.S0, "row", new GUIValues(0, 100, 0, 0));
		List<string> calls = new List<string>();
		item.AddCallback((b, p) => calls.Add("click"), CallbackType.CLICK);
		item.AddCallback((b, p) => calls.Add("canceled"), CallbackType.CANCELED);
		list.AddChild(item);
		EngineHost.Run(0.05f);
		Gui.AssertAt(0, 300, 100, 200, rows[1].sprite);

		// Up 30, then up 30 and right 50: only the y axis follows the finger.
		Gui.Finger(TouchPhase.Began, 150, 618);
		Gui.Finger(TouchPhase.Moved, 150, 648);
		Gui.Finger(TouchPhase.Moved, 200, 678);
		EngineHost.Step();
		Gui.AssertAt(0, 40, 100, 200, rows[0].sprite);

		// Let go while moving 30 px a frame: it carries on up and stops with the last row at the view's bottom.
		Gui.Finger(TouchPhase.Ended, 200, 678);
		Assert.Equal(new[] { "canceled" }, calls);
		EngineHost.Run(0.1f);
		Assert.True(Gui.OnScreen(rows[0].sprite).y < 0);
		EngineHost.Run(5f);
		Gui.AssertAt(0, 100, 100, 200, rows[2].sprite);

		list.SetPosition(0, -100);
		EngineHost.Run(0.05f);
		Gui.AssertAt(0, 0, 100, 200, rows[0].sprite);
		list.Locked(true);
		Gui.Finger(TouchPhase.Began, 150, 618);
		Gui.Finger(TouchPhase.Moved, 150, 518);
		Gui.Finger(TouchPhase.Ended, 150, 518);
		EngineHost.Run(0.5f);
		Gui.AssertAt(0, 0, 100, 200, rows[0].sprite);

		GUIContainer box = gui.AddContainer("box", new GUIValues(0, 500, 0, 50));
		GUISprite inBox = gui.AddSprite(Gui.S0, "row", new GUIValues(0, 10, 0, 10));
		box.AddChild(inBox);
		EngineHost.Run(0.05f);
		Gui.AssertAt(510, 60, 100, 200, inBox.sprite);
		box.x = 600;
		EngineHost.Run(0.05f);
		Gui.AssertAt(610, 60, 100, 200, inBox.sprite);
		gui.RemoveContainer(box);
		EngineHost.Step();
		Assert.True(inBox.sprite.hidden);
		Gui.AssertNoErrors();
	}

	// A container's mask clips its children's sheets and gives them back their own shaders: two
	// children on one sheet, one added with the mask on, a mask on one target among children of
	// other sheets; alpha set before any child is kept.
	[Fact]
	public void AMaskClipsTheChildrensSheetsAndRemovingItGivesBackTheirShaders()
	{
		EngineHost.Reset();
		GUIManager gui = Gui.Make(Gui.Atlas("row 0 0 100 200"), Gui.Atlas("row 0 0 100 200"));
		Shader plain = Shader.Find("Unlit/Transparent"), clipped = Shader.Find("Insane/ClippedUnlit");
		Material first = gui.sheets[0].manager.material, second = gui.sheets[1].manager.material;
		first.shader = second.shader = plain;

		GUIContainer box = gui.AddContainer("box", new GUIValues(0, 0, 0, 0));
		box.alpha = 0.5f;
		box.AddChild(gui.AddSprite(Gui.S0, "row"));
		box.AddChild(gui.AddSprite(Gui.S0, "row"));
		box.AddMask(new Rect(0, 0, 300, 200));
		box.AddChild(gui.AddSprite(Gui.S1, "row"));
		Assert.Same(clipped, first.shader);
		Assert.Same(clipped, second.shader);
		box.RemoveMask();
		Assert.Same(plain, first.shader);
		Assert.Same(plain, second.shader);

		GUIContainer pair = gui.AddContainer("pair", new GUIValues(0, 0, 0, 0));
		GUISprite target = gui.AddSprite(Gui.S0, "row");
		pair.AddChild(target);
		pair.AddChild(gui.AddSprite(Gui.S1, "row"));
		pair.AddMask(new Rect(0, 0, 300, 200), target);
		Assert.Same(clipped, first.shader);
		Assert.Same(plain, second.shader);
		pair.RemoveMask();
		Assert.Same(plain, first.shader);
		Gui.AssertNoErrors();
	}
}

using GUIEnums;
using UnityEngine;
using Xunit;

// L3: GUITextObject lays out bitmap-font glyphs (advance, offsets, kerning), aligns and wraps them in
// its field, sizes the field to the text, and rebuilds on a text change.
public class GuiTextTests
{
	[Fact]
	public void GlyphsFollowAdvanceKerningAlignmentAndFieldAndChangeTextRebuildsThem()
	{
		EngineHost.Reset();
		GUIManager gui = Gui.Make(Gui.Font);
		gui.sheets[0].lineSpacing = 26;   // 6 px below the base plus 26: lines 32 px apart
		GUITextObject left = gui.AddText(Gui.S0, "AV", new GUIValues(0, 100, 0, 200));
		GUITextObject right = gui.AddText(Gui.S0, "AV", new GUIValues(0, 100, 0, 300), 1, new GUIValues(0, 200, 0, 100), TextAlign.RIGHT);
		GUITextObject wrapped = gui.AddText(Gui.S0, "AV A", new GUIValues(0, 100, 0, 400), 1, new GUIValues(0, 50, 0, 100), TextAlign.LEFT, 0, true);
		GUITextObject broken = gui.AddText(Gui.S0, "AVAV", new GUIValues(0, 100, 0, 500), 1, new GUIValues(0, 50, 0, 100), TextAlign.LEFT, 0, true);
		EngineHost.Step();

		// "A" at pen 0 with x offset 1, y offset 2; "V" at pen 22 pulled back 3 by the "AV" kerning.
		Gui.AssertAt(101, 202, 20, 28, left.sprites[0]);
		Gui.AssertAt(119, 200, 20, 28, left.sprites[1]);
		Assert.Equal(39f, left.textWidth);
		// Right-aligned in a 200 px field: shifted by 200 - 39.
		Gui.AssertAt(262, 302, 20, 28, right.sprites[0]);
		Gui.AssertAt(280, 300, 20, 28, right.sprites[1]);
		// The space overflows the 50 px field: the last word goes to the next line, and the field takes the text's size.
		Gui.AssertAt(101, 434, 20, 28, wrapped.sprites[3]);
		Assert.Equal(39f, wrapped.fieldWidth);
		// A word wider than the field breaks at the glyph that overflows it.
		Gui.AssertAt(101, 534, 20, 28, broken.sprites[2]);
		Gui.AssertAt(119, 532, 20, 28, broken.sprites[3]);

		Sprite[] old = left.sprites;
		gui.ChangeText(left, "VAVA");
		EngineHost.Step();
		Assert.All(old, s => Assert.True(s.hidden));
		Gui.AssertAt(100, 200, 20, 28, left.sprites[0]);
		Gui.AssertAt(121, 202, 20, 28, left.sprites[1]);
		Gui.AssertAt(139, 200, 20, 28, left.sprites[2]);
		Gui.AssertNoErrors();
	}

	// ChangeText onto another font sheet lays the text out in that font, and the text then belongs to
	// that sheet: clearing it removes the text.
	[Fact]
	public void ChangeTextOntoAnotherSheetUsesItsFontAndMovesTheText()
	{
		EngineHost.Reset();
		GUIManager gui = Gui.Make(Gui.Font, Gui.Font.Replace("xadvance=\"22\"", "xadvance=\"40\""));
		GUITextObject text = gui.AddText(Gui.S0, "AV", new GUIValues(0, 100, 0, 200));
		EngineHost.Step();
		gui.ChangeText(text, "AV", 1);
		EngineHost.Step();
		Gui.AssertAt(137, 200, 20, 28, text.sprites[1]);   // pen 40, kerned by -3
		gui.ClearSheet(1);
		EngineHost.Step();
		Assert.All(text.sprites, s => Assert.True(s.hidden));
		Gui.AssertNoErrors();
	}
}

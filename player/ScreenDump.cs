// What the current scene's GUI shows: one line per visible sprite, button, animated sprite and text,
// with its sheet and its screen rectangle in pixels (origin bottom-left, as Input uses).
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class ScreenDump
{
	public static List<string> Lines()
	{
		List<string> lines = new List<string>();
		GUIManager gui = GUIManager.instance;
		if (gui == null)
		{
			lines.Add("(no GUI)");
			return lines;
		}
		HashSet<GUISprite> buttonSprites = new HashSet<GUISprite>();
		foreach (GUIButton b in gui.guiButtons)
		{
			if (b == null) continue;
			if (b.normalState != null) buttonSprites.Add(b.normalState);
			if (b.overState != null) buttonSprites.Add(b.overState);
			if (b.movedState != null) buttonSprites.Add(b.movedState);
			if (b.clickedState != null) buttonSprites.Add(b.clickedState);
		}
		foreach (GUISheet sheet in gui.sheets)
		{
			for (int i = 0; i < sheet.guiSpritesLength; i++)
			{
				GUISprite s = sheet.guiSprites[i];
				if (s == null || !s.visible || s.sprite.hidden) continue;
				Add(lines, Line(sheet.name, buttonSprites.Contains(s) ? "button" : "sprite", s.name, s.xTotal, s.yTotal, s.widthTotal, s.heightTotal, s.alpha));
			}
			for (int i = 0; i < sheet.guiAnimatedSpritesLength; i++)
			{
				GUIAnimatedSprite s = sheet.guiAnimatedSprites[i];
				if (s == null || !s.visible || s.sprite.hidden) continue;
				Add(lines, Line(sheet.name, "animation", s.name + ":" + s.GetCurrentAnimation(), s.xTotal, s.yTotal, s.widthTotal, s.heightTotal, s.alpha));
			}
			for (int i = 0; i < sheet.textObjectsLength; i++)
			{
				GUITextObject t = sheet.textObjects[i];
				if (t == null || !t.visible || t.spritesLength == 0 || t.sprites[0].hidden) continue;
				Add(lines, Line(sheet.name, "text", t.text, t.xTotal, t.yTotal, t.textWidth, t.textHeight, t.alpha));
			}
		}
		return lines;
	}

	static void Add(List<string> lines, string line)
	{
		if (line != null) lines.Add(line);
	}

	// GUI positions count from the top-left; the printed rectangle counts from the bottom-left.
	// Elements wholly off the screen are left out (null).
	static string Line(string sheet, string kind, string name, float x, float top, float w, float h, float alpha)
	{
		if (x >= Screen.width || x + w <= 0f || top >= Screen.height || top + h <= 0f) return null;
		string s = string.Format(CultureInfo.InvariantCulture, "{0} {1} \"{2}\" x={3:0.#} y={4:0.#} w={5:0.#} h={6:0.#}",
			sheet, kind, name.Replace("\n", "\\n"), x, Screen.height - top - h, w, h);
		if (alpha < 1f) s += string.Format(CultureInfo.InvariantCulture, " alpha={0:0.##}", alpha);
		return s;
	}
}

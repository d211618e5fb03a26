using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Holoville.HOTween;
using UnityEngine;
using Xunit;

// Shared setup for the GUI library tests: the objects a scene holds (a MainCamera, a GUIManager whose
// sheets each have a SpriteManager and an atlas or font text, the input managers, a SoundManager),
// and where a sprite lands on screen.
static class Gui
{
	public const GUISheetsEnum S0 = (GUISheetsEnum)0, S1 = (GUISheetsEnum)1;

	// TextureAtlas XML: each entry is "name x y width height" in atlas pixels.
	public static string Atlas(params string[] sprites)
	{
		StringBuilder xml = new StringBuilder("<TextureAtlas imagePath=\"test.png\">");
		foreach (string s in sprites)
		{
			string[] v = s.Split(' ');
			xml.AppendFormat("<SubTexture name=\"{0}\" x=\"{1}\" y=\"{2}\" width=\"{3}\" height=\"{4}\"/>", v[0], v[1], v[2], v[3], v[4]);
		}
		return xml.Append("</TextureAtlas>").ToString();
	}

	// Bitmap-font XML with lineHeight 32 over base 26: "A" (x offset 1, y offset 2, advance 22) and
	// "V" (advance 20), 20x28 glyphs, a 10 px space, and the pair "AV" kerned by -3.
	public const string Font = "<font><common lineHeight=\"32\" base=\"26\"/><chars count=\"3\">"
		+ "<char id=\"32\" x=\"64\" y=\"0\" width=\"10\" height=\"28\" xoffset=\"0\" yoffset=\"0\" xadvance=\"10\"/>"
		+ "<char id=\"65\" x=\"0\" y=\"0\" width=\"20\" height=\"28\" xoffset=\"1\" yoffset=\"2\" xadvance=\"22\"/>"
		+ "<char id=\"86\" x=\"32\" y=\"0\" width=\"20\" height=\"28\" xoffset=\"0\" yoffset=\"0\" xadvance=\"20\"/>"
		+ "</chars><kernings count=\"1\"><kerning first=\"65\" second=\"86\" amount=\"-3\"/></kernings></font>";

	// A scene's GUI: an orthographic MainCamera and a GUIManager with one sheet per text, woken as a
	// scene load wakes it (after its inspector fields are set).
	public static GUIManager Make(params string[] sheetTexts)
	{
		HOTween.Kill();
		GUIAnimatedSprite.pauseAll = false;
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographic = true;
		GameObject go = new GameObject("GUIManager");
		go.SetActive(false);
		GUISheet[] sheets = new GUISheet[sheetTexts.Length];
		for (int i = 0; i < sheets.Length; i++)
		{
			sheets[i] = new GUISheet();
			sheets[i].manager = new GameObject("Sheet" + i).AddComponent<SpriteManager>();
			sheets[i].manager.material = new Material();
			sheets[i].manager.material.mainTexture = new Texture2D(256, 256);
			sheets[i].atlasInfo = new TextAsset(sheetTexts[i]);
			sheets[i].drawOrder = i;
		}
		GUIManager gui = go.AddComponent<GUIManager>();
		gui.sheets = sheets;
		go.SetActive(true);
		return gui;
	}

	// World input that counts the frames it was given.
	public class World : BaseWorldInputManager
	{
		public int frames;
		public override void CustomUpdate() { frames++; }
	}

	// The scene's input object: InsaneInputManager wired to a GUIInputManager and a world input.
	public static World MakeInput()
	{
		GameObject go = new GameObject("InputManager");
		GUIInputManager gui = go.AddComponent<GUIInputManager>();
		World world = go.AddComponent<World>();
		InsaneInputManager input = go.AddComponent<InsaneInputManager>();
		SetField(input, "guiInputManager", gui);
		SetField(input, "worldInputManager", world);
		return world;
	}

	public static void SetField(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	// One finger (id 0) for one frame; x, y in screen pixels with the origin bottom-left, as Input has them.
	public static void Finger(TouchPhase phase, float x, float y)
	{
		EngineHost.SetTouches(new Touch(0, new Vector2(x, y), phase));
		EngineHost.Step();
	}

	// Where a sprite is drawn: its quad through the camera, in GUI pixels (origin top-left).
	public static Rect OnScreen(Sprite s)
	{
		Camera c = GUIManager.GUICamera;
		Vector3 bl = c.WorldToScreenPoint(s.client.transform.TransformPoint(s.v2));
		Vector3 tr = c.WorldToScreenPoint(s.client.transform.TransformPoint(s.v4));
		return new Rect(bl.x, Screen.height - tr.y, tr.x - bl.x, tr.y - bl.y);
	}

	public static void AssertAt(float x, float y, float width, float height, Sprite s)
	{
		Rect r = OnScreen(s);
		Assert.False(s.hidden, "sprite is hidden");
		Assert.True(System.Math.Abs(r.x - x) < 0.5f && System.Math.Abs(r.y - y) < 0.5f && System.Math.Abs(r.width - width) < 0.5f && System.Math.Abs(r.height - height) < 0.5f,
			"expected " + new Rect(x, y, width, height) + ", drawn at " + r);
	}

	// No exception escaped from the game's code into the frame loop.
	public static void AssertNoErrors()
	{
		Assert.Empty(EngineHost.Exceptions);
	}
}

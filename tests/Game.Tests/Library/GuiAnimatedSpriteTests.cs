using UnityEngine;
using Xunit;

// L4: GUIAnimatedSprite plays the frames its atlas names "<name>_<animation>_<n>".
public class GuiAnimatedSpriteTests
{
	// The frame shown: frames sit 32 px apart along the 256 px atlas.
	static int Frame(GUIAnimatedSprite s)
	{
		return Mathf.RoundToInt(s.sprite.lowerLeftUV.x * 256 / 32);
	}

	[Fact]
	public void PlaysFramesAtItsRateLoopsThenCallsCompletionOnceAndPauseAllFreezesIt()
	{
		EngineHost.Reset();
		GUIManager gui = Gui.Make(Gui.Atlas("hero_walk_0 0 0 32 40", "hero_walk_1 32 0 32 40", "hero_walk_2 64 0 32 40", "hero_jump_0 96 0 32 40"));
		GUIAnimatedSprite hero = gui.AddAnimatedSprite(Gui.S0, "hero", new GUIValues(0, 10, 0, 20));
		int completed = 0;
		hero.OnAnimationComplete = s => completed++;
		hero.frameRate = 10;
		hero.Play("walk", 1, 1);
		EngineHost.Run(0.05f);
		Assert.Equal(1, Frame(hero));
		Gui.AssertAt(10, 20, 32, 40, hero.sprite);

		// 0.1 s a frame: 1, 2, then the one extra loop 0, 1, 2, and it stops on the last frame.
		int[] seen = new int[6];
		for (int i = 0; i < 6; i++)
		{
			EngineHost.Run(0.1f);
			seen[i] = Frame(hero);
		}
		Assert.Equal(new[] { 2, 0, 1, 2, 2, 2 }, seen);
		Assert.Equal(1, completed);

		hero.Play("jump");
		EngineHost.Step();
		Assert.Equal(3, Frame(hero));
		hero.Play("walk");
		GUIAnimatedSprite.pauseAll = true;
		EngineHost.Run(0.5f);
		Assert.Equal(0, Frame(hero));
		GUIAnimatedSprite.pauseAll = false;
		EngineHost.Run(0.15f);
		Assert.Equal(1, Frame(hero));
		Gui.AssertNoErrors();
	}
}

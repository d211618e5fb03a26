/*
 * Plays the game from its first scene, polling with Play.Until for each expected scene name or
 * on-screen line in turn, then checks that no exception reached the engine host.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The start: Splash -> Loading -> Menu through the game's own SceneChanger.
public class StartTests
{
	[Fact]
	public void SplashShowsBothLogosThenLoadingReachesTheMenu()
	{
		Play.Start();
		Assert.Equal("SplashScene", Application.loadedLevelName);
		// Names are matched with their quotes, so a screen line naming a longer identifier that
		// merely begins with the same text does not satisfy the wait.
		Assert.True(Play.Until(() => Play.Screen().Any(l => l.Contains("\"insane_logo\""))));
		Assert.True(Play.Until(() => Play.Screen().Any(l => l.Contains("\"logo_mso\""))));
		Assert.True(Play.Until(() => Application.loadedLevelName == "LoadingScene"));
		Assert.NotNull(SceneChanger.instance);
		Assert.True(Play.Until(() => Application.loadedLevelName == "MenuScene"));
		Assert.True(Play.Until(() => Play.Screen().Any(l => l.Contains("button \"play_btn_enus\""))));
		Assert.Empty(EngineHost.Exceptions);
	}
}

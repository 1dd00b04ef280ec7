// Issue 2: the start of the game (boot → Splash → Title), popups and scene changes.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void BootGoesToSplashThenTitle()
		{
			using (var w = new World())
			{
				Application.LoadLevel(0);
				Player.Run(0.5f);
				Assert.Equal("Splash", Application.loadedLevelName);
				Assert.True(Player.Find("Splash/Button") == null);
				Player.Run(1.5f);
				w.Tap("Splash/Button", 8f);
				Assert.Equal("Title", Application.loadedLevelName);
				Assert.Equal("Ver. " + Obnedor.ApplicationInfo.AppVersion, w.Label("Title/Version"));
			}
		}
	}
}

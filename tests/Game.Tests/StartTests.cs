// Issue 2: the start of the game (boot → Splash → Title), popups and scene changes.
using Obnedor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Checks the boot path and shared UI plumbing: boot lands on Splash, whose button appears only
	/// after a delay and leads to Title; a TwoButtonPopup built in code shows its text, runs its
	/// button's callback and removes itself; and TitleManager.SceneChange reaches its target with
	/// each fade type, removing the veil afterwards.
	/// </summary>
	public class StartTests
	{
		const string Popup = "GamePopupUIRoot(Clone)/PopupRoot/TwoButtonPopup(Clone)/";

		[Fact]
		public void BootGoesToSplashThenTitle()
		{
			using (var w = new World())
			{
				Application.LoadLevel(0);
				Player.Run(0.5f);
				Assert.Equal("Splash", Application.loadedLevelName);
				// Half a second after boot the Splash button does not exist yet; it is active
				// after the next 1.5 seconds.
				Assert.True(Player.Find("Splash/Button") == null);
				Player.Run(1.5f);
				UICamera.Tap(w.Find("Splash/Button"));
				Player.Frame();
				Assert.True(CommonManager.GetInstance().fadeVeil == null);
				World.Reaches("Title");
				Player.Run(1f);
				Assert.Equal("Ver. " + ApplicationInfo.AppVersion, w.Label("Title/Version"));
			}
		}

		[Fact]
		public void MessagePopupRunsItsButtonAndCloses()
		{
			using (var w = new World())
			{
				w.Load("Title", 1f);
				bool called = false;
				TwoButtonPopup popup = TwoButtonPopup.Create();
				popup.SetTexts("錯誤", "發生嚴重錯誤。");
				popup.SetButtonRight("OK", () => called = true);
				Player.Run(1f);
				Assert.Equal("發生嚴重錯誤。", w.Label(Popup + "Mess"));
				// Only the right button was configured, so the left button is not shown.
				Assert.True(Player.Find(Popup + "LeftButton") == null);
				w.Tap(Popup + "RightButton");
				Assert.True(called);
				// Closing the popup removed it, leaving the popup root with no children.
				Assert.Equal(0, CommonManager.GetInstance().popupRoot.transform.childCount);
			}
		}

		[Theory]
		[InlineData(FadeType.Normal)]
		[InlineData(FadeType.Normal_Now)]
		[InlineData(FadeType.Now_Now)]
		public void SceneChangeComesAndGoesWithEachVeil(FadeType type)
		{
			using (var w = new World())
			{
				w.Load("Title", 1f);
				CommonManager cm = CommonManager.GetInstance();
				TitleManager title = Object.FindObjectOfType<TitleManager>();
				title.SceneChange("Splash", type);
				// A second request for the same change must not break the first; one frame later a
				// fade veil covers the screen.
				title.SceneChange("Splash", type);
				Player.Frame();
				Assert.True(cm.fadeVeil != null);
				World.Reaches("Splash");
				// Four seconds let the fade after the load finish, after which the veil is gone.
				Player.Run(4f);
				Assert.True(cm.fadeVeil == null);
				Assert.Equal("Splash", Application.loadedLevelName);
			}
		}
	}
}

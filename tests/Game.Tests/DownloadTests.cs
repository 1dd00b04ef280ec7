// Issue 10: resource downloads (BackDL), the DataDL and GameMainWait scenes, and reading downloaded files.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Obnedor;
using ScenarioEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each test makes its own World in a using block and sets up the server folder, cache files
	/// and save position it needs before it drives the scenes.
	/// </summary>
	public class DownloadTests
	{
		// The files the server hosts for download (src/Assets/Download, with its list resource_files).
		static readonly string Dl = Path.Combine(Player.AssetsRoot, "Download");
		/// <summary>
		/// Path to the two-button popup under the popup root. The error tests read its Mess label
		/// and press its LeftButton.
		/// </summary>
		const string Popup = "GamePopupUIRoot(Clone)/PopupRoot/TwoButtonPopup(Clone)";

		/// <summary>
		/// Serves the real download folder. The test that needs a server missing a listed file
		/// builds its World directly and points ResourceFolder elsewhere.
		/// </summary>
		static World Start()
		{
			var w = new World();
			w.Server.ResourceFolder = Dl;
			return w;
		}

		static void Login(World w)
		{
			// Title gets 3 seconds to load. The touch then gets 8 seconds, so the login finishes
			// and the next scene (TopMenu, or GameMainWait when the cache already holds the
			// minimum set) is loaded.
			w.Load("Title", 3f);
			w.Tap("Title/TouchButton", 8f);
		}

		// At chapter 1 paragraph 3 the game needs chapter set 2 (NextLoadChapter), which is not downloaded.
		static void ToDataDL(World w)
		{
			DataManager dm = DataManager.GetDataManager();
			// The top chapter and the autosave both sit at chapter 1 paragraph 3. That is the
			// point where the next chapter set is needed, so GameStart must route to DataDL
			// instead of GameMain.
			dm.gameRootData.SetTopChapter(1, 3);
			dm.autoSaveData.setSavePosition(1, 3, "main/nm_003.txt", 0, "", "", new Dictionary<string, string>());
			w.Tap("TopMenu/Top/Menu/GameStart", 4f);
			Assert.Equal("DataDL", Application.loadedLevelName);
		}

		/// <summary>
		/// Every downloaded file lands under temporaryCachePath at its list-relative path, for
		/// example "Script/zh/main/nm_003.unity3d".
		/// </summary>
		static string Cached(string name) { return Path.Combine(Application.temporaryCachePath, name); }

		[Fact]
		public void GameStartDownloadsTheChapterThenGoesOnToGameMain()
		{
			using (var w = Start())
			{
				Login(w);
				Assert.Equal("TopMenu", Application.loadedLevelName);
				ToDataDL(w);
				var bar = new List<float>();	// 6 files at a time: the bar rises by steps
				// Samples the bar's x scale once per frame for at most 300 frames. Sampling stops
				// as soon as the scene leaves DataDL, so the last sample is the bar just before
				// the switch.
				for (int i = 0; i < 300 && Application.loadedLevelName == "DataDL"; i++)
				{
					GameObject b = Player.Find("DataDL/NowLoadingPopup/Bar");
					if (b != null) bar.Add(b.transform.localScale.x);
					Player.Frame();
				}
				// At least one value strictly between 0 and 1 shows the progress moved in steps. A
				// last value of exactly 1 shows the bar was full when the scene changed.
				Assert.Contains(bar, x => x > 0 && x < 1);
				Assert.Equal(1f, bar.Last());
				Assert.Equal("GameMain", Application.loadedLevelName);
				Player.Run(1f);
				Assert.Equal(Setting.DataLocation.PhoneDownload, Setting.location);	// GameMain now plays from the cache
				Assert.True(BackDL.hasChapter(2) && BackDL.haveMinimunDataSet());
				// The cached copy must match the server file byte for byte, not just exist.
				Assert.Equal(File.ReadAllBytes(Path.Combine(Dl, "Script/zh/main/nm_003.unity3d")), File.ReadAllBytes(Cached("Script/zh/main/nm_003.unity3d")));
			}
		}

		[Fact]
		public void DataDLWithTheServerDownShowsTipsAndTheErrorThenTopMenu()
		{
			using (var w = Start())
			{
				Login(w);
				// The server stops before DataDL opens, so every request DataDL makes fails.
				w.Server.Stop();
				ToDataDL(w);
				Player.Run(4f);
				Assert.Contains("通信錯誤", w.Label(Popup + "/Mess"));
				string tip = w.Label("DataDL/NowLoadingPopup/Board/Comment");
				Assert.NotEqual("", tip);
				// Ten more seconds with the error popup still up. A changed comment shows the
				// loading tips keep rotating behind the popup.
				Player.Run(10f);
				Assert.NotEqual(tip, w.Label("DataDL/NowLoadingPopup/Board/Comment"));
				w.Tap(Popup + "/LeftButton", 8f);
				Assert.Equal("TopMenu", Application.loadedLevelName);
				// The failed run leaves no chapter set counted as downloaded.
				Assert.False(BackDL.hasChapter(1));
			}
		}

		[Fact]
		public void LoginWithTheMinimumSetUpdatesInGameMainWaitThenTopMenu()
		{
			using (var w = Start())
			{
				// An earlier download left the older list (without nm_003) and its files in the cache.
				string[] old = File.ReadAllLines(Path.Combine(Dl, "resource_files")).Where(l => !l.Contains("nm_003")).ToArray();
				foreach (string l in old)
				{
					// A list line is tab-separated, with the relative path in the first field.
					string f = l.Split('\t')[0];
					Directory.CreateDirectory(Path.GetDirectoryName(Cached(f)));
					File.Copy(Path.Combine(Dl, f), Cached(f));
				}
				File.WriteAllLines(Cached("resource_files"), old);
				// The older set already counts as the minimum set, which is why the login leads to
				// GameMainWait rather than DataDL.
				Assert.True(BackDL.haveMinimunDataSet());
				w.Load("Title", 3f);
				w.Tap("Title/TouchButton", 4f);
				Assert.Equal("GameMainWait", Application.loadedLevelName);
				// GameMainWait fetches what the newer server list adds, then moves on to TopMenu
				// by itself.
				Player.Run(8f);
				Assert.Equal("TopMenu", Application.loadedLevelName);
				Assert.True(File.Exists(Cached("Script/zh/main/nm_003.unity3d")) && BackDL.haveMinimunDataSet());
			}
		}

		[Fact]
		public void DownloadedFilesAreReadThroughAssetBundles()
		{
			using (var w = Start())
			{
				BackDL bdl = CommonManager.GetInstance().GetOptionManager<BackDL>();
				bdl.StartDownload(false, false, 6);
				Player.Run(1f);
				Assert.Equal(BackDL.STATUS.Success, bdl.Status);
				// After a successful run, eternalCount equals the number of lines in the server
				// list.
				Assert.Equal(File.ReadAllLines(Path.Combine(Dl, "resource_files")).Length, bdl.eternalCount);
				// PhoneDownload makes the loaders read from the cache. The requested .txt and .png
				// paths are then served from the downloaded bundles, not from loose files.
				Setting.location = Setting.DataLocation.PhoneDownload;
				string text = null;
				Texture tex = null;
				ResourceManager.LoadText("Script/zh/main/nm_003.txt", t => text = t);
				ResourceManager.LoadTextureQueue("Image/backgrounds/bg_002.png", t => tex = t);
				// Both loads report through callbacks, so the test lets time pass before checking
				// the captured values.
				Player.Run(0.5f);
				Assert.Contains("第二章。", text);
				Assert.Equal("bg_002", tex.name);
			}
		}

		[Fact]
		public void ChapterSetsAndNeededFilesComeFromTheCachedList()
		{
			using (new World())
			{
				Assert.False(BackDL.hasChapter(1));
				Assert.True(BackDL.isNeedDownloadFile("main/nm_000.txt"));
				// Cached list: "common.unity3d" has size 2 and no set field, nm_003 has size 3 in
				// set 2, and nm_006 has size 1 in set 3. The tabless "short line" must not stop
				// the other entries from being read.
				File.WriteAllText(Cached("resource_files"), "common.unity3d\t2\nS/main/nm_003.unity3d\t3\t2\nS/main/nm_006.unity3d\t1\t3\nshort line\n");
				Directory.CreateDirectory(Cached("S/main"));
				File.WriteAllText(Cached("common.unity3d"), "ab");
				File.WriteAllText(Cached("S/main/nm_003.unity3d"), "abc");
				// Chapter 2 counts as present: common (2 bytes) and nm_003 (3 bytes) both exist
				// with their listed sizes. nm_006 is absent, so set 3 and the minimum set are not
				// complete.
				Assert.True(BackDL.hasChapter(2));
				Assert.False(BackDL.hasChapter(3) || BackDL.haveMinimunDataSet());
				Assert.False(BackDL.isNeedDownloadFile("main/nm_003.txt"));
				Assert.True(BackDL.isNeedDownloadFile("main/nm_006.txt"));
				// A size of 2 against the listed 3 makes the file count as missing, so presence is
				// judged by listed size, not only by existence.
				File.WriteAllText(Cached("S/main/nm_003.unity3d"), "ab");	// another length: missing again
				Assert.False(BackDL.hasChapter(2));
			}
		}

		[Fact]
		public void AFileTheServerLacksEndsGameMainWaitWithTheErrorThenTitle()
		{
			using (var w = new World())
			{
				w.Server.ResourceFolder = Path.Combine(w.Data, "res");
				Directory.CreateDirectory(w.Server.ResourceFolder);
				// The list names gone.unity3d at 5 bytes, but the folder holds no such file, so
				// the download GameMainWait starts must fail.
				File.WriteAllText(Path.Combine(w.Server.ResourceFolder, "resource_files"), "gone.unity3d\t5\n");
				w.Load("GameMainWait", 4f);
				Assert.Contains("通信錯誤", w.Label(Popup + "/Mess"));
				w.Tap(Popup + "/LeftButton", 8f);
				// From GameMainWait the error's left button leads to Title, whereas the same
				// button on DataDL led to TopMenu.
				Assert.Equal("Title", Application.loadedLevelName);
			}
		}
	}
}

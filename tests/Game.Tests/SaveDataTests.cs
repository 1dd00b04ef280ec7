// Issue 3: save data — DataManager as CommonManager makes it, its records and the files in persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Obnedor;
using ScenarioEngine;
using UnityEngine;
using Xunit;
using Json = MiniJSON.Json;

namespace Game.Tests
{
	/// <summary>
	/// Checks how DataManager stores its records in two files under persistentDataPath: the save
	/// file holds systemSaveData, limiterItems, gameRootData and the item queue, and the continue
	/// file holds autoSaveData. Each test starts the app with Start, changes records and runs one
	/// frame so the pending write happens. It then reads the files back either with Read, which
	/// undoes the byte scrambling and parses the JSON with MiniJSON, or by starting again. Write
	/// does the reverse to plant old, culture-sensitive or broken content before a start. MiniJSON
	/// gives whole numbers as long and decimals as double, hence the 4L and 1.5 in the asserts.
	/// </summary>
	public class SaveDataTests
	{
		const string SaveFile = "orepri_savedata.dat", ContinueFile = "orepri_continue.dat";
		/// <summary>
		/// Shared by Read and Write; the index wraps with i % Key.Length.
		/// </summary>
		static readonly byte[] Key = Encoding.ASCII.GetBytes("JAMMER_KEY_PLACEHOLDER");

		// A start of the app on the data folder: the boot scene, which reaches the DataManager through CommonManager.
		static DataManager Start(World w)
		{
			// Player.Start restarts the player on the World's data folder, and LoadLevel(0) runs
			// the boot scene, which must reach Splash within half a second.
			Player.Start(w.Data);
			Application.LoadLevel(0);
			Player.Run(0.5f);
			Assert.Equal("Splash", Application.loadedLevelName);
			return DataManager.GetDataManager();
		}

		static string PathOf(string file) { return Path.Combine(Application.persistentDataPath, file); }

		// notes C2 §5: 01 00 00 00, then UTF-16LE JSON, byte i scrambled as (b ^ key[i % 22]) + (i + 1).
		static Dictionary<string, object> Read(string file)
		{
			byte[] d = File.ReadAllBytes(PathOf(file));
			Assert.Equal(new byte[] { 1, 0, 0, 0 }, d.Take(4).ToArray());
			// Undoes Write: subtract i + 1, then XOR. The byte casts wrap, so at i = 299 the
			// stored +300 acts as +44 modulo 256, and the subtraction undoes it the same way.
			byte[] b = d.Skip(4).Select((x, i) => (byte)((byte)(x - (i + 1)) ^ Key[i % Key.Length])).ToArray();
			// Encoding.Unicode is UTF-16LE, so each character spans two scrambled bytes.
			return (Dictionary<string, object>)Json.Deserialize(Encoding.Unicode.GetString(b));
		}

		/// <summary>
		/// Indexing throws KeyNotFoundException if the record is absent, which fails the test.
		/// </summary>
		static Dictionary<string, object> Read(string file, string record) { return (Dictionary<string, object>)Read(file)[record]; }

		static void Write(string file, string json)
		{
			// Per byte: XOR with the key, then add i + 1, truncated to a byte.
			byte[] b = Encoding.Unicode.GetBytes(json).Select((x, i) => (byte)((x ^ Key[i % Key.Length]) + (i + 1))).ToArray();
			File.WriteAllBytes(PathOf(file), new byte[] { 1, 0, 0, 0 }.Concat(b).ToArray());
		}

		[Fact]
		public void FirstStartWritesTheSavesAndASecondStartReadsThem()
		{
			using (var w = new World())
			{
				DataManager dm = Start(w);
				// Fresh defaults: 4 pocket wings, UserID 0, and the continue point at nm_000.
				Assert.Equal(4L, Read(SaveFile, "limiterItems")["WingNum"]);
				Assert.Equal(0L, Read(SaveFile, "systemSaveData")["UserID"]);
				Assert.Equal("main/nm_000.txt", Read(ContinueFile, "autoSaveData")["Filename"]);
				dm.systemSaveData.setSound(false);
				dm.gameRootData.firstName = "晴";
				// The frame lets the pending write run before the next Start reads the files.
				Player.Frame();

				dm = Start(w);
				Assert.False(dm.systemSaveData.Sound);
				Assert.Equal("晴", dm.gameRootData.firstName);
				Assert.True(dm.isSaveData);
			}
		}

		[Fact]
		public void AnOldSaveIsConvertedOnceBeforeTheBootSceneGoesOn()
		{
			using (var w = new World())
			{
				// A save at SaveDataVersion 0 with only TopChapter set; GetDataManager already
				// sees the need to convert before the boot scene runs.
				Write(SaveFile, "{\"gameRootData\":{\"SaveDataVersion\":0,\"TopChapter\":5}}");
				Assert.True(DataManager.GetDataManager().isNeedSavedataVersionup());
				DataManager dm = Start(w);
				Assert.False(dm.isNeedSavedataVersionup());
				Assert.Equal(5, dm.gameRootData.TopChapter);
				// The conversion kept TopChapter at 5 and raised the version on disk, so a further
				// start below asks for no second conversion.
				Assert.Equal((long)GameRootData.NowSaveDataVersion, Read(SaveFile, "gameRootData")["SaveDataVersion"]);

				Player.Start(w.Data);
				Assert.False(DataManager.GetDataManager().isNeedSavedataVersionup());
			}
		}

		[Fact]
		public void SpendingLowersTheCountsQueuesAnEntryAndIsWrittenAtTheNextLateUpdate()
		{
			using (var w = new World())
			{
				DataManager dm = Start(w);
				// With 0 stock and 0 crystals these fail and queue nothing. After +1 stock and
				// +250 crystals, mission 30, still and jump succeed and leave 10, so still and
				// jump together cost 210; mission 11 then fails.
				Assert.False(dm.UseStockWing());
				Assert.False(dm.UseCrystalStill());
				Assert.True(dm.UsePocketWing());
				dm.limiterItems.AddStockWingNum(1);
				dm.limiterItems.AddCrystalNum(250);
				Assert.True(dm.UseStockWing());
				Assert.True(dm.UseCrystalMission(30));
				Assert.True(dm.UseCrystalStill());
				Assert.True(dm.UseCrystalJamp());
				Assert.False(dm.UseCrystalMission(11));
				Assert.Equal(new[] { 3, 0, 10 }, new[] { dm.limiterItems.WingNum, dm.limiterItems.StockWingNum, dm.limiterItems.CrystalNum });
				// Still 4 on disk: the write waits for the next frame.
				Assert.Equal(4L, Read(SaveFile, "limiterItems")["WingNum"]);

				Player.Frame();
				Dictionary<string, object> saved = Read(SaveFile);
				var limiter = (Dictionary<string, object>)saved["limiterItems"];
				Assert.Equal(new object[] { 3L, 0L, 10L }, new[] { limiter["WingNum"], limiter["StockWingNum"], limiter["CrystalNum"] });
				var queue = ((List<object>)saved["itemConsumeData"]).Cast<Dictionary<string, object>>().ToList();
				// The stock-wing use is queued with type pocket_wing as well, so two entries carry
				// it, in the order of the calls.
				Assert.Equal(new[] { "pocket_wing", "pocket_wing", "use_crystal_mission", "use_crystal_still", "use_crystal_jump" }, queue.Select(q => q["type"]));
				Assert.Equal(5, queue.Select(q => q["transaction_id"]).Distinct().Count());
				// Only the mission entry carries num, here the 30 it was called with.
				Assert.Equal(30L, queue[2]["num"]);
				Assert.False(queue[0].ContainsKey("num"));
				long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				// time is a string of Unix seconds, so it must parse as a long within the last
				// minute.
				Assert.All(queue, q => Assert.InRange(long.Parse((string)q["time"]), now - 60, now + 1));
			}
		}

		[Fact]
		public void ContinuePointProgressAndHistoryLastUntilTheSaveIsWiped()
		{
			using (var w = new World())
			{
				DataManager dm = Start(w);
				dm.autoSaveData.setSavePosition(3, 2, "main/nm_010.txt", 7, "最後一行", "", new Dictionary<string, string> { { "met", "1" } });
				dm.gameRootData.SetTopChapter(3, 2);
				dm.gameRootData.Flags["seen"] = "1";
				dm.gameRootData.insertMailDeta(12);
				dm.gameRootData.lastName = "佐藤";
				dm.historyData.Save(new List<History.Item> { new History.Item("晴", "你好"), new History.Item("", "旁白") });
				Player.Frame();

				dm = Start(w);
				ContinueData c = dm.autoSaveData;
				Assert.Equal(new object[] { 3, 2, "main/nm_010.txt", 7, "最後一行", "1" }, new object[] { c.Chapter, c.SubChapter, c.Filename, c.Page, c.LastText, c.Flags["met"] });
				Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d$", c.DateText);
				Assert.Equal(new[] { 3, 2 }, new[] { dm.gameRootData.TopChapter, dm.gameRootData.TopParagraph });
				Assert.Equal("1", dm.gameRootData.Flags["seen"]);
				Assert.Equal(12, dm.gameRootData.mailData[0].id);
				Assert.Equal("佐藤", dm.gameRootData.lastName);
				Assert.Equal(new[] { "晴", "你好", "", "旁白" }, dm.historyData.Load().SelectMany(i => new[] { i.name, i.text }));

				dm.DeleteParameters();
				dm.initParameters();
				// DeleteParameters removes the save file and initParameters restores defaults,
				// after which isSaveData is false and the history is gone.
				Assert.False(File.Exists(PathOf(SaveFile)) || dm.isSaveData);
				Assert.Null(dm.historyData.Load());
				Player.Frame();
				dm = Start(w);
				// After the frame and a new start, everything is back to defaults: chapter 1 at
				// nm_000, top chapter 1, no flags, no mail in slot 0 and the default last name.
				Assert.Equal(new object[] { 1, "main/nm_000.txt", 1, 0, null, "一條" },
					new object[] { dm.autoSaveData.Chapter, dm.autoSaveData.Filename, dm.gameRootData.TopChapter, dm.gameRootData.Flags.Count, dm.gameRootData.mailData[0], dm.gameRootData.lastName });
			}
		}

		[Fact]
		public void SavesReadAndWriteTheSameUnderAnyCulture()
		{
			// The culture is restored in finally so later tests don't run under de-DE or th-TH.
			CultureInfo was = CultureInfo.CurrentCulture;
			try
			{
				using (var w = new World())
				{
					// de-DE writes 1.5 as "1,5", so reading numbers with the current culture would
					// misread them.
					CultureInfo.CurrentCulture = new CultureInfo("de-DE");
					Write(SaveFile, "{\"systemSaveData\":{\"UserID\":42,\"Sound\":false,\"FontInterval\":1.5,\"LoginBounus\":-1}," +
						"\"limiterItems\":{\"WingNum\":2,\"StockWingNum\":7,\"CrystalNum\":300},\"gameRootData\":{\"Mail_Data0\":\"5,2024/06/10 12:00,1\"}}");
					DataManager dm = Start(w);
					Assert.Equal(42, dm.systemSaveData.UserID);
					Assert.Equal(1.5f, dm.systemSaveData.FontInterval);
					Assert.Equal(-1, dm.systemSaveData.LoginBounus);
					Assert.Equal(new[] { 2, 7, 300 }, new[] { dm.limiterItems.WingNum, dm.limiterItems.StockWingNum, dm.limiterItems.CrystalNum });
					Assert.True(dm.gameRootData.mailData[0].read);

					// th-TH counts years on the Buddhist calendar, so a date written with the
					// current culture would not start with the Gregorian year checked below.
					CultureInfo.CurrentCulture = new CultureInfo("th-TH");
					dm.autoSaveData.setSavePosition(2, 1, "main/nm_005.txt", 3, "", "", new Dictionary<string, string>());
					dm.systemSaveData.SetNowTimeForForceGoTitle();
					Player.Frame();
					Assert.Equal(1.5, Read(SaveFile, "systemSaveData")["FontInterval"]);
					Assert.StartsWith(DateTime.Now.Year.ToString(CultureInfo.InvariantCulture), (string)Read(SaveFile, "systemSaveData")["SuccessRequestDate"]);
					Assert.StartsWith(DateTime.Now.Year + "/", (string)Read(ContinueFile, "autoSaveData")["DateText"]);
					// The mail entry string is written back exactly as it was read.
					Assert.Equal("5,2024/06/10 12:00,1", Read(SaveFile, "gameRootData")["Mail_Data0"]);
				}
			}
			finally { CultureInfo.CurrentCulture = was; }
		}

		[Fact]
		public void AnEmptyOrScrambledSaveIsDroppedForDefaultsAndRewritten()
		{
			using (var w = new World())
			{
				// Three bad inputs: an empty file, the right header followed by bytes that don't
				// decode to valid JSON, and a header of 2. Each must be dropped without a logged
				// exception and rewritten with defaults.
				foreach (byte[] bad in new[] { new byte[0], new byte[] { 1, 0, 0, 0, 0x41, 0x42, 0x43 }, new byte[] { 2, 0, 0, 0 } })
				{
					File.WriteAllBytes(PathOf(SaveFile), bad);
					File.WriteAllBytes(PathOf(ContinueFile), bad);
					DataManager dm = null;
					Assert.DoesNotContain("[Exception]", World.Printed(() => dm = Start(w)));
					Assert.Equal(new[] { 0, 4 }, new[] { dm.systemSaveData.UserID, dm.limiterItems.WingNum });
					Assert.Equal(4L, Read(SaveFile, "limiterItems")["WingNum"]);
				}
			}
		}
	}
}

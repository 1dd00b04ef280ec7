// Issue 8: the scenario engine playing the story in GameMain (pages, choices, flags), its parser and its flag rules.
using System;
using System.Collections.Generic;
using System.Linq;
using Obnedor;
using ScenarioEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Plays the story in GameMain and checks what the scenario engine puts on its layers: text
	/// characters, textures, layer positions and the audio players. Because pages are typed out
	/// over time, every check waits through Until. Play sets the continue point to a script before
	/// loading, TapPage and Next step through the Actor's touch wait, and Choose answers the choice
	/// screen. Played instead inserts parsed tokens after the first page and records each Text
	/// token through a pre-plugin, so single rules can be tried with short scripts. Parse runs the
	/// Parser alone, and the engine's SaveData is read for flags and autosave state.
	/// </summary>
	public class ScenarioTests
	{
		const string Touch = "GameMain/TouchArea";

		/// <summary>
		/// Only characters whose objects are active in the hierarchy count as shown.
		/// </summary>
		static List<Character> Chars(string layer) { return LayerManager.GetLayer<TextLayer>(layer).characters.Where(c => c.gameObject.activeInHierarchy).ToList(); }
		static string Text(string layer) { return string.Concat(Chars(layer).Select(c => c.chara)); }
		/// <summary>
		/// Textures with no mainTexture are skipped, so an empty layer gives "".
		/// </summary>
		static string Tex(string layer) { return string.Join(",", LayerManager.GetLayer<Layer>(layer).GetComponentsInChildren<UITexture>().Where(t => t.mainTexture != null).Select(t => t.mainTexture.name)); }
		/// <summary>
		/// The shake moves this layer's x; it rests at 0.
		/// </summary>
		static float BgX { get { return LayerManager.GetLayer<Layer>("BackGround").transform.localPosition.x; } }
		static AudioSource Audio(string player) { return Player.Find("GameMain/" + player).GetComponent<AudioSource>(); }

		static void Until(Func<bool> ok, float seconds = 12f)
		{
			// Polls in 0.1-second steps for up to the given seconds (about 120 steps by default),
			// then asserts once more so a time-out fails with "timed out".
			for (float t = 0; t < seconds && !ok(); t += 0.1f) Player.Run(0.1f);
			Assert.True(ok(), "timed out");
		}

		static Actor Actor { get { return Singleton<ScenarioEngine.ScenarioEngine>.instance.actor; } }

		// a tap on the screen once the page waits for it
		static void TapPage(World w)
		{
			// Waiting for isStopUntilTouch keeps the tap from landing while the page is still
			// typing, where it would only complete the page.
			Until(() => Actor.isStopUntilTouch);
			w.Tap(Touch, 0.1f);
		}

		// a tap, then the next page typed out in full
		static void Next(World w, string page)
		{
			TapPage(w);
			// The whole text is compared, so this returns only once the page is fully typed.
			Until(() => Text("Text") == page);
		}

		// GameMain from the continue point at the start of a script
		static void Play(World w, string script)
		{
			// Chapter 1, paragraph 1, page 1, with no flags.
			DataManager.GetDataManager().autoSaveData.setSavePosition(1, 1, script, 1, "", "", new Dictionary<string, string>());
			w.Load("GameMain", 0.5f);
		}

		static void Choose(World w, int option)
		{
			const string at = "GameMain/ScenarioEngine/RootLayer/Selection/";
			// The OK button shows that the choice screen is built; after OK it must be gone again.
			Until(() => Player.Find(at + "OK") != null);
			Assert.Equal("去圖書館|去商店街 吃可麗餅", w.Label(at + "Option1/Label") + "|" + w.Label(at + "Option2/Label"));
			w.Tap(at + "Option" + option);
			w.Tap(at + "OK");
			Assert.Null(Player.Find(at + "OK"));
		}

		[Fact]
		public void PlayShowsTheFirstScriptPageByPageAndGoesOnToTheNext()
		{
			using (var w = new World())
			{
				const string first = "放學的鐘聲響起，教室裡只剩下夕陽的餘暉。";
				// No continue point is set, so GameMain starts at the default first script.
				w.Load("GameMain", 0.5f);
				Until(() => Text("Text").Length > 2);
				// Caught mid-typing: a shown prefix longer than two characters but shorter than
				// the line.
				Assert.True(Text("Text").Length < first.Length && first.StartsWith(Text("Text")), Text("Text"));
				Assert.Equal("bg_001", Tex("BackGround"));
				Assert.True(Audio("BGMPlayer").isPlaying);
				Assert.Equal("bgm_daily", Audio("BGMPlayer").clip.name);
				// Pause fades over 1 second; Stop during that fade must still stop playback, and
				// Play restarts it for the rest of the test.
				BGMPlayer.Pause(1f);
				BGMPlayer.Stop();	// while it fades out towards the pause
				Assert.False(Audio("BGMPlayer").isPlaying);
				BGMPlayer.Play();
				// A tap while typing shows the rest of the page at once.
				w.Tap(Touch, 0.1f);
				Assert.Equal(first, Text("Text"));

				Next(w, "「唯，一起回家吧？今天的風好舒服喔。」");
				Assert.Equal("美咲", Text("Name"));
				// 128 / 255 and 160 / 255 are the name colour 255,128,160 scaled to 0..1.
				Assert.Equal(new Color(1f, 128 / 255f, 160 / 255f), Chars("Name")[0].color);
				Assert.Equal("misaki_body,misaki_smile", Tex("CharaL"));
				Next(w, "「喂──等等我啊！」");
				Assert.Equal("se_door", Audio("SEPlayer").lastOneShot.name);
				Assert.Equal("kenji_body,kenji_normal", Tex("CharaR"));

				TapPage(w);   // a wait, then a shake of the background
				// The shake reaches 10 to one side and ends back at 0.
				Until(() => Math.Abs(BgX) == 10f);
				Until(() => Text("Text") == "「哇！地震嗎！？」");
				Assert.Equal(0f, BgX);
				TapPage(w);   // a flash, then the fog comes up
				Until(() => LayerManager.GetLayer<Layer>("Effect").transform.childCount == 1);
				Until(() => Text("Text") == "四周突然暗了下來……");
				// Compared to three decimal places, since the fog's alpha is a float.
				Assert.Equal(0.6f, LayerManager.GetLayer<Layer>("Fog").GetComponentInChildren<UITexture>().alpha, 3);
				Next(w, "「……剛才那是什麼？」");
				Assert.Equal(0f, LayerManager.GetLayer<Layer>("Fog").GetComponentInChildren<UITexture>().alpha);
				Assert.All(Chars("Text"), c => Assert.Equal(new Color(1f, 0.3f, 0.3f), c.color));
				Next(w, "只有心跳聲，在安靜的教室裡回響。");
				Assert.Equal(new Vector2(60, -70), new Vector2(Chars("Text")[0].x, Chars("Text")[0].y));
				Assert.Equal(new Color(1f, 1f, 1f), Chars("Text")[0].color);
				TapPage(w);
				// The centered text replaces the main text, which is left empty.
				Until(() => Text("CenterText") == "──這就是一切的開始。");
				Assert.Equal("", Text("Text"));

				Next(w, "兩人並肩走出了教室。");
				// The new page shows bg_002 with no characters and no centered text, and the music
				// is stopped.
				Assert.Equal("bg_002", Tex("BackGround"));
				Assert.Equal("", Tex("CharaL") + Tex("CharaR") + Text("CenterText"));
				Assert.False(Audio("BGMPlayer").isPlaying);
				TapPage(w);
				Until(() => Text("Text") == "「明天放假，要去哪裡呢？」");
				// The autosave has moved on to nm_001, the next script.
				Assert.Equal("main/nm_001.txt", SaveData.autosave.script);
				Assert.Equal("bg_003/misaki_body", Tex("BackGround") + "/" + Tex("CharaC"));
			}
		}

		[Fact]
		public void AChoiceShowsItsOptionsAndGoesOnWithTheTappedOne()
		{
			using (var w = new World())
			{
				Play(w, "main/nm_001.txt");
				Until(() => Text("Text") == "「明天放假，要去哪裡呢？」");
				TapPage(w);
				Choose(w, 2);
				Until(() => Text("Text") == "「商店街？……好吧。」");
				Next(w, "「美咲好像不太高興……」");
				// Option 2 set the slot flag to -1.
				Assert.Equal("-1", SaveData.autosave.flags["好感度"]);
				Assert.DoesNotContain(Obnedor.DataManager.GetDataManager().gameRootData.mailData, m => m != null && m.id == 999);	// the choice slot is no mail
			}
		}

		[Fact]
		public void FlagsTakeTheirBranchesAndGlobalFlagsReachTheSaveFile()
		{
			using (var w = new World())
			{
				Play(w, "main/nm_001.txt");
				Until(() => Text("Text") == "「明天放假，要去哪裡呢？」");
				TapPage(w);
				Choose(w, 1);
				Until(() => Text("Text") == "「圖書館啊，好主意。」");
				Next(w, "「你們兩個感情真好。」");   // a nested if without else inside an if/else
				Next(w, "今天也平安地結束了。");       // the goto label skipped a page; the file-name flag is set
				Player.Start(w.Data);                  // read the save files again
				GameRootData saved = DataManager.GetDataManager().gameRootData;
				// The four-digit flag is global and kept in gameRootData; the pass flag names the
				// script without .txt.
				Assert.Equal("1", saved.Flags["0101"]);
				Assert.Equal("1", saved.Flags["_pass_main/nm_001"]);
				Assert.Equal(1, saved.mailData[0].id);	// the library branch sent a mail
				// The named flag is a slot flag, so it lives in autoSaveData.
				Assert.Equal("1", DataManager.GetDataManager().autoSaveData.Flags["好感度"]);
			}
		}

		static List<Parser.Token> Parse(string script)
		{
			var tokens = new Parser().Analyze(script);
			// Analyze adds a closing sequence that starts with ChapterController (the end-tag
			// assert below shows it); it and everything after it are dropped.
			return tokens.TakeWhile(t => t.className != "ChapterController").ToList();
		}

		// GameMain stopped at its first page plays the script's tokens on a tap: the texts it shows, in order.
		// first runs before, with that list.
		static List<string> Played(World w, string script, Action<List<string>> first = null)
		{
			w.Load("GameMain", 0.5f);
			Until(() => Actor.isStopUntilTouch);
			var ran = new List<string>();
			if (first != null) first(ran);
			// Registered after first has run, so a plugin added in first is already in place; each
			// Text token's def is recorded in play order.
			Actor.RegisterPrePlugin("Text", o => ran.Add(o["def"]), false);
			Actor.InsertTokensNext(Parse(script));
			// The inserted tokens play after this tap; 2 seconds let them all run.
			w.Tap(Touch, 2f);
			return ran;
		}

		static string Names(List<Parser.Token> tokens) { return string.Join(" ", tokens.Select(t => t.className)); }

		[Fact]
		public void TheParserConvertsTagsDialogueCommentsDefinesAndQuotedOptions()
		{
			using (var w = new World())
			{
				w.Load("GameMain", 0.5f);
				var t = Parse("// a comment\n</*>a block\ncomment<*/><キャラ左=美咲_笑顔+汗>\n美咲「你好@#唯#」 // note\n旁白\n<改ページ>\n<音楽=日常>\n<効果音=消し>\n<unknown=1>\n<b txt=\"a b \\\"c\\\"\" k='d e' f>\n== section\n");
				// Comments, the unknown tag and the == line give no tokens. The @ in the dialogue
				// splits it with a LineBreak, and the # marks are dropped from both parts.
				Assert.Equal("SetImageList PageClear AutoSave SetImage SetName Text LineBreak Text TouchController PageClear AutoSave SetName SetImage Text TouchController PageClear AutoSave BGM SE Selection", Names(t));
				Assert.Equal("stands/misaki_body.png,stands/misaki_smile.png,stands/misaki_sweat.png", t[0].option["def"]);
				Assert.Equal("1/4,b CharaL NameBack", t[0].option["p"] + " " + t[0].option["l"] + " " + t[3].option["l"]);
				Assert.Equal(new[] { "美咲", "c", "255,128,160" }, new[] { t[4].option["def"], t[4].option["a"], t[4].option["c"] });
				Assert.Equal("「你好|唯」|旁白", t[5].option["def"] + "|" + t[7].option["def"] + "|" + t[13].option["def"]);
				Assert.Equal("/ex", t[12].option["sourceCommand"]);   // the name goes at the next page
				Assert.Equal("/se", t[18].option["sourceCommand"]);
				// Double- and single-quoted values keep their spaces and escaped quotes; the bare
				// attribute f gets "".
				Assert.Equal(new[] { "a b \"c\"", "d e", "" }, new[] { t[19].option["txt"], t[19].option["k"], t[19].option["f"] });

				t = Parse("<背景=教室,黒>\n<選択肢>\n左\n右\n<選択肢終>\n<チェック=1>\n<メールフラグ=12>\n<スチルフラグ=3>\n<j0101+3><i0101>5>\n<終了>");
				// The choice block gives one Selection carrying the option count, then one per
				// option; the mail, still and j tags become FlagController, and the check and i
				// tags FlagChecker.
				Assert.Equal("SetImage FadeOut SetImage FadeIn SetImage SetImage Selection Selection Selection FlagChecker FlagController FlagController FlagController FlagChecker", Names(t));
				Assert.Equal(new[] { "3", "1", "backgrounds/bg_001.png" }, new[] { t[1].option["op"], t[1].option["c"], t[2].option["def"] });
				Assert.Equal(new[] { "2", "左", "右" }, new[] { t[6].option["def"], t[7].option["txt"], t[8].option["txt"] });
				Assert.Equal("999 equal 0 slot", string.Join(" ", t[9].option["def"], t[9].option["op"], t[9].option["v"], t[9].option.ContainsKey("slot") ? "slot" : ""));
				Assert.Equal(new[] { "012", "2003" }, new[] { t[10].option["def"], t[11].option["def"] });
				Assert.Equal("0101 plus 3 global", string.Join(" ", t[12].option["def"], t[12].option["op"], t[12].option["v"], t[12].option.ContainsKey("global") ? "global" : ""));
				Assert.Equal("gt 5", t[13].option["op"] + " " + t[13].option["v"]);
				// Analyze of the end tag alone begins with ChapterController, which is why Parse
				// cuts there.
				Assert.Equal("ChapterController SetImageList SetImageList SetImageList Fog End", Names(new Parser().Analyze("<終了>")).Trim());
			}
		}

		[Fact]
		public void FlagRulesSetCompareNestAndSkipAndAMissingImageStopsNothing()
		{
			using (var w = new World())
			{
				// 0101 goes 5, then 8, then 7, so the outer if shows T and the nested >9 shows
				// nothing; 7<5 fails, so G shows. love reaches 4, so S shows, and the x block
				// skips to after. The missing image blocks none of this.
				List<string> ran = Played(w, "<e2=stands/none.png p=1/4,b l=CharaL><j0101=5><j0101+3><j0101-1>" + "<i0101=7>T<i0101>9>X</i><else>E</i>" + "<i0101<5>L<else>G</i>"
					+ "<j=love op=plus v=2><j=love op=plus v=2><i=love op=equal v=4>S</i>" + "<x=L>skipped<i0101=7>no</i></x=L>after" + "<pass num=2>");
				Assert.Equal(new[] { "T", "G", "S", "after" }, ran.Take(4));
				// A four-digit flag goes to the system flags and a named one to the autosave; pass
				// num=2 records the script name plus _2.
				Assert.Equal("7", SaveData.system.flags["0101"]);
				Assert.Equal("4", SaveData.autosave.flags["love"]);
				Assert.Equal("1", SaveData.system.flags["_pass_main/nm_000_2"]);
			}
		}

		[Fact]
		public void ParserReadsShortFlagTagsDoubleSpacesInQuotesAndHexColours()
		{
			using (var w = new World())
			{
				w.Load("GameMain", 0.5f);
				var t = Parse("<j012><j0101><b txt=\"a  b\" k='c  d'>");
				// A three-digit name is a slot flag and a four-digit one global; with no value the
				// tag compares equal 0.
				Assert.Equal("012 equal 0 slot|0101 equal 0 global", string.Join("|", t.Take(2).Select(x => string.Join(" ", x.option["def"], x.option["op"], x.option["v"], x.option.ContainsKey("slot") ? "slot" : "global"))));
				Assert.Equal(new[] { "a  b", "c  d" }, new[] { t[2].option["txt"], t[2].option["k"] });
				// #FF8000 gives red 1, green 128/255 and blue 0.
				Assert.Equal(new Color(1f, 128 / 255f, 0f), Utility.CreateColor("#FF8000"));
			}
		}

		[Fact]
		public void CallbacksThatRemoveOrAddThemselvesRunOnceAndTheRestGoOn()
		{
			using (var w = new World())
			{
				Action<Dictionary<string, string>> quit = null;
				List<string> ran = Played(w, "A<r>B<r>C", got =>
				{
					// The LineBreak pre-plugin removes itself while running, so it fires at the
					// first <r> only, and the Text callbacks still run for B and C.
					quit = o => { got.Add("quit"); Actor.RemovePrePlugin("LineBreak", quit); };
					Actor.RegisterPrePlugin("LineBreak", quit, false);
				});
				Assert.Equal(new[] { "A", "quit", "B", "C" }, ran.Take(4));

				int delayed = 0, again = 0;
				// Both delayed actions run once and the one added from inside the first also runs
				// once, giving 2 and 1.
				Utility.DelayUpdate(() => { delayed++; Utility.DelayUpdate(() => again++); });
				Utility.DelayUpdate(() => delayed++);
				Player.Run(0.5f);
				Assert.Equal("2 1", delayed + " " + again);

				int flicks = 0;
				Action flick = null;
				// flick registers itself again on each call; two dispatches give exactly 2, so a
				// callback registered during a dispatch waits for the next dispatch instead of
				// looping up to 10 at once.
				flick = () => { if (++flicks < 10) Flicker.Register(Flicker.Direction.Left, flick); };
				Flicker.Register(Flicker.Direction.Left, flick);
				Flicker.Dispatch(Flicker.Direction.Left);
				Flicker.Dispatch(Flicker.Direction.Left);
				Assert.Equal(2, flicks);
			}
		}

		[Fact]
		public void ImageCommandsTakePositionOnlyAndLongListsAndSkippedErasesApply()
		{
			using (var w = new World())
			{
				// The position-only tags move a layer without changing its image; the empty e2= on
				// CharaL is taken without stopping C.
				List<string> ran = Played(w, "<e=stands/kenji_body.png p=0,0 l=Chara><e p=c,c l=Chara>A<e2=stands/misaki_body.png p=0,0 l=CharaL><e2 p=c,c l=CharaL>B<e2= p=r,c l=CharaL>C"
					+ "<e2=stands/misaki_body.png,stands/misaki_smile.png,stands/misaki_sweat.png,stands/kenji_body.png,stands/kenji_normal.png,stands/kenji_body.png l=CharaR>D");
				Assert.Equal(new[] { "A", "B", "C", "D" }, ran.Take(4));
				Texture kenji = LayerManager.GetLayer<Layer>("Chara").GetComponentInChildren<UITexture>().mainTexture;
				Vector3 at = LayerManager.GetLayer<Layer>("Chara").transform.localPosition;
				// A centered image sits at x = 360 - width/2 and y = height/2 - 569; for a 200×400
				// texture that gives (260, -369).
				Assert.Equal(new Vector2(360 - kenji.width / 2, kenji.height / 2 - 569), new Vector2(at.x, at.y));
				// The six-name list ends up as five textures on CharaR.
				Assert.Equal("misaki_body,misaki_smile,misaki_sweat,kenji_body,kenji_normal", Tex("CharaR"));

				var erase = new ScenarioEngine.Plugin.EraseImage(Actor);
				// Skip only records each erase; OnSkipFinish applies them. The erase without l
				// lands on Chara, as the last assert shows.
				erase.Skip(new Dictionary<string, string> { { "def", "0" }, { "l", "CharaL" } }, new Actor.SystemOption());
				erase.Skip(new Dictionary<string, string> { { "def", "0" } }, new Actor.SystemOption());
				erase.OnSkipFinish();
				Assert.Equal(0f, LayerManager.GetLayer<Layer>("CharaL").GetComponentInChildren<UITexture>().alpha);
				Assert.Equal(0f, LayerManager.GetLayer<Layer>("Chara").GetComponentInChildren<UITexture>().alpha);
			}
		}

		[Fact]
		public void AMultiTextShownAgainWhileFadingOutStays()
		{
			using (var w = new World())
			{
				// Text id 1 is shown, told to fade out over 500, and shown again as CD during the
				// fade; the layer must keep CD.
				Played(w, "<d=AB id=1></d=1 id=1 d=500><d=CD id=1>");
				var layer = Player.Find("GameMain/ScenarioEngine/RootLayer/MultiText1").GetComponent<TextLayer>();
				Assert.Equal("CD", string.Concat(layer.characters.Where(c => c.gameObject.activeInHierarchy).Select(c => c.chara)));
			}
		}

		[Fact]
		public void EngineSaveDataReadsTheSavedStringAndRecordsProgressInANewChapter()
		{
			// The first argument selects the "default" entry of the JSON, whose system and
			// autosave parts fill SaveData.
			SaveData.Initialize("default", "{\"default\":{\"system\":{\"chapter\":2,\"paragraph\":5,\"flags\":{\"0101\":\"1\"}},"
				+ "\"autosave\":{\"chapter\":2,\"paragraph\":5,\"script\":\"main/nm_001.txt\",\"title\":\"t\",\"page\":4,\"time\":7,\"flags\":{\"love\":\"2\"}}}}");
			Assert.Equal("2 5 1 main/nm_001.txt t 4 7 2", string.Join(" ", SaveData.system.chapter, SaveData.system.paragraph, SaveData.system.flags["0101"],
				SaveData.autosave.script, SaveData.autosave.title, SaveData.autosave.page, SaveData.autosave.time, SaveData.autosave.flags["love"]));
			// Moving to chapter 3 and paragraph 1 overwrites the values read from the string.
			SaveData.SetChapter(3);
			SaveData.SetParagraph(1);
			Assert.Equal("3 1", SaveData.system.chapter + " " + SaveData.system.paragraph);
		}
	}
}

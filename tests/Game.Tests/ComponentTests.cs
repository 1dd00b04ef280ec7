// Issue 13: UI components and stand-alone parts, each set up as a scene maker would and doing its job.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Obnedor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Records, in order, the messages that SendMessage delivers to it. SendMessage finds its
	/// targets by method name, so these methods can stay private, and renaming one breaks the tests
	/// that expect its entry. Dropped writes "drop" followed by the index it is given.
	/// </summary>
	public class Probe : MonoBehaviour
	{
		public List<string> got = new List<string>();
		void Ping() { got.Add("Ping"); }
		void OnPopupOK() { got.Add("OK"); }
		void Got(string s) { got.Add(s); }
		void Dropped(int i) { got.Add("drop" + i); }
	}

	public class ComponentTests
	{
		/// <summary>
		/// Path prefix under which the tests look up instantiated popups. It is used with w.Label,
		/// w.Find and Player.Find, and each of them expects an active object at every step of the
		/// path.
		/// </summary>
		const string Popups = "GamePopupUIRoot(Clone)/PopupRoot/";
		/// <summary>
		/// DeclaredOnly makes each lookup search one level of the type hierarchy only. That is why
		/// Set walks up through BaseType itself, and it is also how Set reaches private fields
		/// declared on base classes.
		/// </summary>
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// A fresh world; no script may raise an exception while the body runs.
		static void InWorld(Action<World> body)
		{
			TextWriter old = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try { using (var w = new World()) body(w); } finally { Console.SetOut(old); }
			Assert.False(log.ToString().Contains("[Exception]"), log.ToString());
		}

		// The same with a resource folder of the test's own (path, text or bytes, ...).
		static void WithResources(Action<World> body, params object[] files)
		{
			// Arguments come in pairs of a path relative to Resources and its content. A string is
			// written as text and anything else is cast to byte[], so an odd count or another type
			// throws. Each call gets its own temporary root named with a GUID. AssetsRoot is
			// restored and the folder deleted even when the body fails.
			string old = Player.AssetsRoot, root = Path.Combine(Path.GetTempPath(), "c13-" + Guid.NewGuid().ToString("N"));
			for (int i = 0; i < files.Length; i += 2)
			{
				string f = Path.Combine(root, "Resources", (string)files[i]);
				Directory.CreateDirectory(Path.GetDirectoryName(f));
				if (files[i + 1] is string s) File.WriteAllText(f, s); else File.WriteAllBytes(f, (byte[])files[i + 1]);
			}
			Player.AssetsRoot = root;
			try { InWorld(body); } finally { Player.AssetsRoot = old; Directory.Delete(root, true); }
		}

		/// <summary>
		/// Parenting happens before SetActive. Passing active = false lets a test add components
		/// and set their fields while the object is still inactive. The later SetActive(true) is
		/// the point where the object becomes active with everything already in place.
		/// </summary>
		static GameObject Go(string name, GameObject parent = null, bool active = true)
		{
			var g = new GameObject(name);
			if (parent != null) g.transform.parent = parent.transform;
			g.SetActive(active);
			return g;
		}

		/// <summary>
		/// Every button in these tests is an object carrying a BoxCollider. Several assertions read
		/// that collider's enabled flag to see whether the button accepts input.
		/// </summary>
		static GameObject Btn(string name, GameObject parent = null) { var g = Go(name, parent); g.AddComponent<BoxCollider>(); return g; }

		static T Add<T>(GameObject g, params object[] kv) where T : Component { return Set(g.AddComponent<T>(), kv); }

		// Sets fields or properties by name, as the inspector does.
		static T Set<T>(T o, params object[] kv)
		{
			for (int i = 0; i < kv.Length; i += 2)
			{
				Type t = o.GetType();
				FieldInfo f = null; PropertyInfo p = null;
				for (; t != null && f == null && p == null; t = t.BaseType) { f = t.GetField((string)kv[i], Any); p = f == null ? t.GetProperty((string)kv[i], Any) : null; }
				if (f != null) f.SetValue(o, kv[i + 1]); else p.SetValue(o, kv[i + 1]);
			}
			return o;
		}

		/// <summary>
		/// Builds the smallest header that carries a size. PNG stores width and height as
		/// big-endian 32-bit numbers at offsets 16 and 20, so writing only bytes 19 and 23 sets
		/// sizes from 0 to 255. Png(4, 2), for example, gives width 4 and height 2.
		/// </summary>
		static byte[] Png(int w, int h) { var b = new byte[24]; b[0] = 0x89; b[1] = (byte)'P'; b[2] = (byte)'N'; b[3] = (byte)'G'; b[19] = (byte)w; b[23] = (byte)h; return b; }

		/// <summary>
		/// The sound-effect source that button sounds go through. Tests read its lastOneShot to see
		/// which clip played last, or null when none did.
		/// </summary>
		static AudioSource SE { get { return CommonManager.GetInstance().seManager.GetComponent<AudioSource>(); } }

		[Fact]
		public void SampleScenesChangeSceneWithSoundShowThePopupAndCloseIt()
		{
			InWorld(w =>
			{
				w.Load("Sample1", 0.5f);
				// 1280 × 640 / 720 is about 1137.8, and the expected height is that value with the
				// fraction dropped.
				Assert.Equal(1137, w.Find("Sample1").GetComponent<UIRoot>().manualHeight);	// 640 wide on a 720×1280 screen
				w.Tap("Sample1/Next");
				Assert.Equal("se0", SE.lastOneShot.name);
				Assert.Equal("Sample2", Application.loadedLevelName);
				w.Tap("Sample2/Popup");
				Assert.Equal("Example", w.Label(Popups + "ExamplePopup(Clone)/Mess"));
				// A press without a release. It is enough to tint the label, and the test expects
				// a red channel of 0.75.
				w.Find(Popups + "ExamplePopup(Clone)/Close").SendMessage("OnPress", true);
				Assert.Equal(0.75f, w.Find(Popups + "ExamplePopup(Clone)/Close/Label").GetComponent<UILabel>().color.r, 3);
				w.Tap(Popups + "ExamplePopup(Clone)/Close");
				Assert.Null(Player.Find(Popups + "ExamplePopup(Clone)"));
				// Right after this tap the button's collider must already be off. The scene itself
				// changes only after Player.Run(0.1f), which runs three frames of 1/30 s, and a
				// pending level is loaded at the end of a frame.
				w.Tap("Sample2/Back", 0f);
				Assert.False(w.Find("Sample2/Back").GetComponent<Collider>().enabled);
				Player.Run(0.1f);
				Assert.Equal("Sample1", Application.loadedLevelName);
			});
		}

		[Fact]
		public void ButtonScalesFromItsOwnScaleTintsAndGreysOutWhenDisabled()
		{
			InWorld(w =>
			{
				var b = Btn("B");
				b.transform.localScale = new Vector3(2, 2, 2);
				var scale = Add<UIButtonScale2>(b);
				Add<UIButtonSound2>(b);
				var sp = Add<UISprite>(Go("S", b));
				Player.Frame();
				// While the button is disabled, its child sprite shows a red channel of 0.75 and a
				// tap plays no sound.
				scale.isEnabled = false;
				Assert.Equal(0.75f, sp.color.r, 3);
				UICamera.Tap(b);
				Assert.Null(SE.lastOneShot);
				scale.isEnabled = true;
				UICamera.Tap(b);
				Assert.Equal("se0", SE.lastOneShot.name);
				// 1.94 is 2 × 0.97. The pressed scale is therefore taken relative to the object's
				// own scale of 2, not to 1.
				Assert.Equal(1.94f, b.transform.localScale.x, 3);
				Player.Run(1f);
				Assert.Equal(2f, b.transform.localScale.x, 3);	// back to its own scale: a released finger hovers nothing
				Assert.Equal(1f, sp.color.r, 3);
			});
		}

		[Fact]
		public void ButtonChangesSpriteTogglesTargetsPlaysItsSoundAndClicksOnce()
		{
			InWorld(w =>
			{
				// c and d start inactive so the test can see UIButtonActivate2 switch them on. a
				// starts active so the test can see UIButtonActivate set it to the given state,
				// false.
				GameObject b = Btn("B"), a = Go("A"), c = Go("C", null, false), d = Go("D", null, false);
				var sp = Add<UISprite>(Go("S"));
				Add<UISpriteChangeButton>(b, "sprite", sp, "spriteName", "on");
				Add<UIButtonActivate>(b, "target", a, "state", false);
				Add<UIButtonActivate2>(b, "target", new[] { c, d });
				Add<UIButtonOneClick>(b);
				Add<CallbackPlaySound>(b, "sound", Resources.Load<AudioClip>("Sound/SE/se0"));
				UICamera.Tap(b);
				Assert.Equal("on", sp.spriteName);
				Assert.True(!a.activeSelf && c.activeSelf && d.activeSelf);
				sp.spriteName = "off";
				// After the sprite is reset by hand, a second tap leaves it at "off", because
				// UIButtonOneClick lets only the first click through.
				UICamera.Tap(b);
				Assert.Equal("off", sp.spriteName);
				b.SendMessage("PlaySound");	// an animation event
				Assert.Equal("se0", w.Find("NGUITools sound").GetComponent<AudioSource>().lastOneShot.name);
			});
		}

		[Fact]
		public void WindowButtonsCloseThenSendTheMessageOrLoadTheScene()
		{
			InWorld(w =>
			{
				var p = Add<Probe>(Go("P"));
				var win = Add<UIWindow>(Go("Win"));
				var b = Btn("B", win.gameObject);
				Add<UIButtonWindowClosedToMessage>(b, "targetWindow", win, "targetObject", p.gameObject, "message", "Ping");
				// The message is not sent on the tap itself. Only after the window has had half a
				// second to close does Probe hold "Ping", and by then "Win" can no longer be
				// found.
				UICamera.Tap(b);
				Assert.Empty(p.got);
				Player.Run(0.5f);
				Assert.Equal(new[] { "Ping" }, p.got);
				Assert.Null(Player.Find("Win"));
				win = Add<UIWindow>(Go("Win"));
				b = Btn("B", win.gameObject);
				Add<UIButtonWindowClosedToNextScene>(b, "target", win, "nextScene", "Sample2");
				UICamera.Tap(b);
				Player.Run(0.5f);
				Assert.Equal("Sample2", Application.loadedLevelName);
			});
		}

		[Fact]
		public void CountersFollowTheSaveDataInTheBitmapFont()
		{
			InWorld(w =>
			{
				var dm = DataManager.GetDataManager();
				// The header starts inactive so every view gets its label, font and sprites before
				// it comes alive.
				var root = Go("Header", null, false);
				var atlas = Add<UIAtlas>(root);
				// Ten atlas digits, each 20 × 30. UICustomFont maps the characters "0" to "9" onto
				// them by name.
				atlas.spriteList = Enumerable.Range(0, 10).Select(i => new UISpriteData { name = "n" + i, width = 20, height = 30 }).ToList();
				var font = Add<UICustomFont>(root, "atlas", atlas, "pairs", Enumerable.Range(0, 10).Select(i => new UICustomFont.CustomFontPair { character = "" + i, spriteName = "n" + i }).ToArray());
				var crystal = Add<UICustomFontLabel>(Go("Crystal", root), "customFont", font);
				Add<CrystalView>(crystal.gameObject, "label", crystal);
				var stock = Add<UICustomFontLabel>(Go("Stock", root), "customFont", font);
				Add<StokWingView>(stock.gameObject, "label", stock);
				var wings = Enumerable.Range(0, 5).Select(i => Add<UISprite>(Go("W" + i, root))).ToArray();
				Add<WingView>(root, "wingSprites", wings, "spriteNameOn", "on", "spriteNameOff", "off");
				root.SetActive(true);
				dm.limiterItems.AddCrystalNum(125);
				dm.limiterItems.AddStockWingNum(2);
				Player.Run(0.1f);
				var digits = crystal.GetComponentsInChildren<UISprite>();
				Assert.Equal("n1 n2 n5", string.Join(" ", digits.Select(s => s.spriteName)));
				// 125 crystals give three 20-wide digits, 60 in all. Centred on zero, their
				// centres fall at −20, 0 and 20.
				Assert.Equal(new[] { -20f, 0f, 20f }, digits.Select(s => s.transform.localPosition.x));
				Assert.Equal(60f, crystal.width);
				Assert.Equal("2", stock.text);
				// Four of the five wing sprites show "on" before the pocket wing is used, and
				// three of them after it.
				Assert.Equal("on on on on off", string.Join(" ", wings.Select(s => s.spriteName)));
				dm.UsePocketWing();
				Player.Frame();
				Assert.Equal("on on on off off", string.Join(" ", wings.Select(s => s.spriteName)));
			});
		}

		[Fact]
		public void ScalersFitTheUIRootAndAutoStrecherStretchesOnTallScreens()
		{
			InWorld(w =>
			{
				// Each call leaves its Root in the world and builds a new one. The test expects
				// every scaler to force minimumHeight to 1, and the manual height to depend on the
				// resolution set just before activation.
				Func<Type, int, int, int> fit = (t, width, height) =>
				{
					Screen.SetResolution(width, height, true);
					var r = Go("Root", null, false);
					var ui = Add<UIRoot>(r);
					r.AddComponent(t);
					r.SetActive(true);
					Assert.Equal(1, ui.minimumHeight);
					return ui.manualHeight;
				};
				Assert.Equal(1137, fit(typeof(NGUIAutoScreenScaler), 720, 1280));
				// At 640 × 960 the screen is already 640 wide, so the expected height equals the
				// screen height.
				Assert.Equal(960, fit(typeof(NGUIAutoScreenScaler), 640, 960));
				Assert.Equal(1137, fit(typeof(NGUIAutoScreenScalerWithDebug), 720, 1280));
				Assert.Equal(1920, fit(typeof(NGUIAutoScreenScalerDouble), 1080, 1920));
				Assert.Equal(960, fit(typeof(NGUIAutoScreenScalerDouble), 640, 960));
				// aspectRate is a static field, so it outlives each World. The test zeroes it
				// before the stretch and again afterwards, so the 640 × 1136 result is not carried
				// into later use.
				FieldInfo cached = typeof(AutoStrecher).GetField("aspectRate", BindingFlags.NonPublic | BindingFlags.Static);
				cached.SetValue(null, 0f);
				Screen.SetResolution(640, 1136, true);
				var top = Go("Top", null, false);
				var body = Go("Body", top);
				body.transform.localPosition = new Vector3(5, 10, 0);
				var panel = Add<UIPanel>(body, "clipping", UIDrawCall.Clipping.SoftClip, "clipRange", new Vector4(0, 0, 640, 800));
				Add<StrechObject>(body, "addHeightPosAtIPHONE5", 100f, "addHeightScaleAtIPHONE5", 0.5f, "addHeightPanelSizeAtIPHONE5", 88f);
				Add<AutoStrecher>(top);
				top.SetActive(true);
				cached.SetValue(null, 0f);
				// Each expected value adds the StrechObject setting to the starting one. The y
				// position goes from 10 to 110 by adding 100, and the y scale from 1 to 1.5 by
				// adding 0.5. The clip height goes from 800 to 888 by adding 88, with its centre
				// moved down by half of that, to −44.
				Assert.Equal(new Vector3(5, 110, 0), body.transform.localPosition);
				Assert.Equal(1.5f, body.transform.localScale.y);
				Assert.Equal(new Vector4(0, -44, 640, 888), panel.clipRange);
			});
		}

		[Fact]
		public void PickersLoadThePrefabForTheScreenAndTheStills()
		{
			WithResources(w =>
			{
				Func<int, string> load = width =>
				{
					// A width × 16 / 9 screen: 1080 gives 1920 and 720 gives 1280. The picker's
					// choice between the _L and _B prefab is what the two calls compare.
					Screen.SetResolution(width, width * 16 / 9, true);
					var g = Go("Loader", null, false);
					var top = Go("TopAnchor", g);
					Add<AutoPrefabLoader>(g, "LoadPrefab", "Fit", "TopAnchor", top);
					g.SetActive(true);
					// The instantiated prefab is expected to become TopAnchor's first child.
					return top.transform.GetChild(0).name;
				};
				Assert.Equal("Fit__L(Clone)", load(1080));
				Assert.Equal("Fit__B(Clone)", load(720));
				var tex = Add<UITexture>(Go("Still"));
				Add<StillChangeViewer>(tex.gameObject, "uitexture", tex, "basePath", "Still/", "filePath", new[] { "a.png", "b.png" }, "viewTime", 1f);
				var shown = new List<int>();
				// Each round reads the width right after a frame, then waits 1.1 s, just past
				// viewTime. Widths 4 and 8 come from the two stills. The start order is left open,
				// so only the set of the first two widths and the wrap-around on the third round
				// are checked.
				for (int i = 0; i < 3; i++) { Player.Frame(); shown.Add(tex.width); Player.Run(1.1f); }
				Assert.Equal(new[] { 4, 8 }, shown.Take(2).OrderBy(x => x));
				Assert.Equal(shown[0], shown[2]);
				var raw = Add<UITexture>(Go("Raw"));
				// b is stored as Still/b.bytes and loaded as a TextAsset. TextureBytes must build
				// the 8 × 6 texture from its raw bytes.
				Add<TextureBytes>(raw.gameObject, "texture", raw, "data", Resources.Load<TextAsset>("Still/b"));
				Player.Frame();
				Assert.Equal(6, raw.mainTexture.height);
			}, "Fit__L.prefab.json", "{}", "Fit__B.prefab.json", "{}", "Still/a.png", Png(4, 2), "Still/b.bytes", Png(8, 6));
		}

		[Fact]
		public void DragPicksAnItemOutOfTheListAndDropsItOnATarget()
		{
			InWorld(w =>
			{
				var list = Go("List", null, false);
				Add<UIPanel>(list);
				Add<UIScrollView>(list);
				var drop = Go("DropRoot", list);
				Add<DragPickDropRoot>(drop);
				var bin = Add<BoxCollider>(Go("Bin"));
				var p = Add<Probe>(Go("P"));
				var item = Btn("Item", list);
				Add<UIDragPickPanelContents>(item, "pickDirection", DragPickDirection.VERTICAL);
				Add<DragPickDropItem>(item, "enableOperation", true, "dropColliderName", new[] { "Shelf", "Bin" }, "messageTargetWhenDropped", p.gameObject, "messageWhenDropped", "Dropped");
				list.SetActive(true);
				Player.Frame();
				// With pickDirection vertical, a sideways flick of 50 moves the list, not the
				// item.
				UICamera.Flick(item, 50, 0);	// sideways: the list scrolls
				Assert.Equal(50f, list.transform.localPosition.x);
				item.SendMessage("OnPress", true);
				// Three upward drags of 30 lift the item out of the list. It is expected to end up
				// under DropRoot and higher than 30.
				for (int i = 0; i < 3; i++) item.SendMessage("OnDrag", new Vector2(0, 30));
				Assert.Same(drop.transform, item.transform.parent);
				Assert.True(item.transform.localPosition.y > 30);
				UICamera.lastHit = new RaycastHit { collider = bin };
				item.SendMessage("OnPress", false);
				Player.Frame();
				// The Probe receives index 1 because "Bin" is the second name in dropColliderName.
				Assert.Equal(new[] { "drop1" }, p.got);
				// Destroyed objects compare equal to null, as with Unity's Object. The dropped
				// item is gone after the frame.
				Assert.True(item == null);

				item = Btn("Stray", list);
				Add<UIDragPickPanelContents>(item, "pickDirection", DragPickDirection.VERTICAL);
				Add<DragPickDropItem>(item, "enableOperation", true, "dropColliderName", new[] { "Bin" });
				Player.Frame();
				item.SendMessage("OnPress", true);
				for (int i = 0; i < 3; i++) item.SendMessage("OnDrag", new Vector2(0, 30));
				// A default RaycastHit has no collider. An item released over nothing is destroyed
				// as well, though no message is sent.
				UICamera.lastHit = new RaycastHit();	// dropped where no collider is
				item.SendMessage("OnPress", false);
				Player.Frame();
				Assert.True(item == null);
			});
		}

		[Fact]
		public void ToolsReadLongDigitsAndPositionsUpToTheParentOrAnchor()
		{
			InWorld(w =>
			{
				// 12345678901 is larger than int.MaxValue (2147483647), so the fallback −1 comes
				// back.
				Assert.Equal(-1, ObnedorTools.CheckToInt("12345678901", -1));
				GameObject anchor = Go("Anchor"), mid = Go("Mid", anchor), item = Go("Item", mid);
				Add<UIAnchor>(anchor);
				mid.transform.localPosition = new Vector3(10, 0, 0);
				mid.transform.localScale = new Vector3(2, 2, 2);
				item.transform.localPosition = new Vector3(1, 2, 0);
				Assert.Equal(new Vector3(1, 2, 0), ObnedorTools.GetLocalPositionOnBaseObject(item, mid));
				// Going up to the anchor applies Mid's transform. x becomes 10 + 2 × 1 = 12 and y
				// becomes 2 × 2 = 4.
				Assert.Equal(new Vector3(12, 4, 0), ObnedorTools.GetLocalPositionOnBaseObject(item, anchor));
				Assert.Equal(new Vector3(10, 0, 0), ObnedorTools.GetLocalPositionOnAnchor(mid));
				GameObject a = Go("A", Go("Top")), b = Go("B", a);
				a.transform.localPosition = new Vector3(5, 0, 0);
				b.transform.localPosition = new Vector3(1, 1, 0);
				// Without an anchor the positions add up to the root. x is 5 + 1 = 6 and y is 0 +
				// 1 = 1.
				Assert.Equal(new Vector3(6, 1, 0), ObnedorTools.GetLocalPositionOnAnchor(b));	// no anchor: up to the root
			});
		}

		[Fact]
		public void PageCounterAndOptionRingFollowTheirChildren()
		{
			InWorld(w =>
			{
				var view = Go("View", null, false);
				Add<UIPanel>(view);
				Add<UIScrollView>(view);
				var grid = Go("Grid", view);
				var center = Add<UICenterOnChild>(grid);
				var pages = Add<PageCounter>(grid);
				// Three pages, 300 apart, all created while View is still inactive.
				for (int i = 0; i < 3; i++) Go("Page" + (i + 1), grid).transform.localPosition = new Vector3(300 * i, 0, 0);
				int updates = 0;
				pages.onUpdatePageCount += () => updates++;
				view.SetActive(true);
				Player.Frame();
				Assert.Equal(new[] { 1, 3 }, new[] { pages.currentPage, pages.maxPage });
				center.CenterOn(grid.transform.Find("Page3"));
				Assert.Equal(3, pages.currentPage);
				// By this point the page counter has raised its update event twice.
				Assert.Equal(2, updates);

				var menu = Add<OpenOptionMenu>(Go("Menu"));
				menu.Option();
				Player.Run(1f);
				var ring = menu.GetComponentsInChildren<OptionButtonRotation>();
				Assert.Equal(9, ring.Length);
				// All nine ring buttons are expected to be clickable and to lie 230 from the
				// menu's centre.
				Assert.All(ring, b => Assert.True(b.GetComponent<Collider>().enabled && Math.Abs(b.transform.localPosition.magnitude - 230) < 0.01f));
				Assert.Equal(1f, ring[0].transform.Find("Caption").GetComponent<UILabel>().alpha);
				menu.Option();
				Player.Frame();
				Assert.False(ring[0].GetComponent<Collider>().enabled);
				// After the second Option call the colliders go off within one frame. All children
				// are gone after 1.5 s.
				Player.Run(1.5f);
				Assert.Equal(0, menu.transform.childCount);
			});
		}

		[Fact]
		public void AnimationsStepTheirFramesAndReportTheirEnd()
		{
			InWorld(w =>
			{
				var p10 = Go("P10", null, false);
				var sp = Add<UISprite>(p10);
				Add<Pattern10Animation>(p10, "SpriteName", new[] { "a", "b", "c" }, "animSequence", "012z", "frameTime", 0.1f);
				p10.SetActive(true);
				// The list starts with "" so only changes are recorded. Because of that empty
				// first entry, the joined text begins with a space.
				var seen = new List<string> { "" };
				for (int i = 0; i < 18; i++) { Player.Frame(); if (seen.Last() != sp.spriteName) seen.Add(sp.spriteName); }
				Assert.StartsWith(" b c a b", string.Join(" ", seen));

				var sa = Go("SA", null, false);
				var atlas = Add<UIAtlas>(sa);
				atlas.spriteList = new[] { "fx_0", "fx_1", "fx_2" }.Select(n => new UISpriteData { name = n }).ToList();
				Add<UISprite>(sa, "atlas", atlas);
				var anim = Add<UISpriteAnimation>(sa, "mLoop", false);
				int ends = 0;
				Add<SpriteAnimationOnComplete>(sa).onComplete = a => ends++;
				sa.SetActive(true);
				Player.Frame();
				Assert.Equal(0, ends);
				Player.Run(0.5f);
				Assert.Equal(1, ends);
				// Restarting the animation must not raise onComplete again, so the count stays at
				// 1.
				anim.Play();	// a restart is no end
				Player.Frame();
				Assert.Equal(1, ends);

				var s = Go("S2A", null, false);
				Add<UILabel>(s);
				var ta = Add<TweenAlpha>(s, "from", 0f, "to", 1f, "duration", 0.5f);
				Add<TweenPosition>(s, "from", new Vector3(0, -100, 0), "to", Vector3.zero, "duration", 0.5f);
				var text = Add<UILabel>(Go("Text"));
				var root = Go("Root");
				var col = Add<BoxCollider>(Go("Btn"));
				var s2a = Add<Scroll2Alpha>(s, "Root", root, "Colliders", new[] { col }, "Texts", new[] { text });
				// Scroll2Alpha learns of the end of the alpha tween only through this onFinished
				// link. Without it, the collider would not come back on.
				EventDelegate.Add(ta.onFinished, s2a.OnTweenEnd);
				s.SetActive(true);
				Player.Run(0.25f);
				Assert.False(col.enabled);
				// Halfway through the 0.5 s tweens, the collider is off, the text is partly faded
				// and Root follows the tweened object's position.
				Assert.InRange(text.alpha, 0.3f, 0.7f);
				Assert.InRange(root.transform.localPosition.y, -70f, -30f);
				Assert.Equal(s.transform.localPosition, root.transform.localPosition);
				Player.Run(0.5f);
				Assert.True(col.enabled);
				Assert.Equal(1f, text.alpha);
			});
		}

		[Fact]
		public void SoundLoopsStopsFadesAndPitches()
		{
			InWorld(w =>
			{
				var go = Go("Sound", null, false);
				var src = Add<AudioSource>(go);
				var s = Add<SoundPlayAndDestroy>(go, "AS", src, "FadeTime", 0.5f);
				go.SetActive(true);
				var clip = Resources.Load<AudioClip>("Sound/SE/se0");
				// Stopping the source stands for the clip reaching its end, and the next frame
				// lets SoundPlayAndDestroy react.
				Action ends = () => { src.Stop(); Player.Frame(); };	// the clip comes to its end
				// With a count of 2 and FinishOp.Now, the clip plays twice unlooped. The clip is
				// then cleared.
				s.InitParameter(clip, 2, FinishOp.Now);
				Assert.True(src.isPlaying && !src.loop);
				ends();
				Assert.True(src.isPlaying);	// once more
				ends();
				Assert.True(!s.isPlaying && src.clip == null);
				// A count of 0 loops the clip. FadeOut on start begins nearly silent and reaches
				// full volume after FadeTime, 0.5 s.
				s.InitParameter(clip, 0, FinishOp.FadeOut);
				Assert.True(src.loop && src.volume < 0.02f);
				Player.Run(0.6f);
				Assert.Equal(1f, src.volume);
				s.SetOnkai(12);
				Assert.Equal(2f, src.pitch);
				// Wait turns the loop off so the current pass plays to its end. After that, the
				// clip is cleared and the pitch goes back to 1.
				s.FinishSound(FinishOp.Wait);
				Player.Frame();
				Assert.True(src.isPlaying && !src.loop);
				ends();
				Assert.True(src.clip == null && src.pitch == 1f);
				s.InitParameter(clip, 0, FinishOp.Now);
				s.FinishSound(FinishOp.FadeOut);
				// A fade-out of 0.5 s is still under way at 0.3 s and over by 0.7 s.
				Player.Run(0.3f);
				Assert.True(src.isPlaying && src.volume < 1f);
				Player.Run(0.4f);
				Assert.True(!s.isPlaying && src.clip == null);
				s.InitParameter(clip, 0, FinishOp.Now);
				s.FinishSound(FinishOp.Now);
				Assert.False(src.isPlaying);
			});
		}

		[Fact]
		public void LoadersReadDownloadedFilesAndMenuMusicPlaysAndStops()
		{
			InWorld(w =>
			{
				// The downloaded files sit under temporaryCachePath with a .unity3d extension. The
				// loaders are asked for them without that extension.
				string dir = Directory.CreateDirectory(Path.Combine(Application.temporaryCachePath, "story")).FullName;
				File.WriteAllText(Path.Combine(dir, "intro.unity3d"), "hello");
				File.WriteAllBytes(Path.Combine(dir, "still.unity3d"), Png(4, 2));
				var go = Go("Loader");
				var text = Add<LoadText>(go);
				var tex = Add<LoadTexture>(go);
				bool done = false;
				Assert.True(text.StartLoadText("story/intro", () => done = true));
				// A second request on a LoadText that is still busy is refused.
				Assert.False(text.StartLoadText("story/intro", null));
				Assert.True(tex.StartLoadTexture("story/still", null));
				Player.Run(0.3f);
				Assert.True(done);
				Assert.Equal("hello", text.text);
				Assert.Equal(4, tex.texture.width);
				var got = new List<object>();
				tex.Queue("story/still", (Texture t) => got.Add(t.height));
				tex.Queue("story/intro", (string s) => got.Add(s));
				// Queued loads report in the order they were queued. A path with no file gives
				// null to its callback.
				tex.Queue("story/none", (Texture t) => got.Add(t));
				Player.Run(0.5f);
				Assert.Equal(new object[] { 2, "hello", null }, got);

				var music = CommonManager.GetInstance().GetOptionManager<MenuMusicplayer>();
				var bgm = music.GetComponentInChildren<AudioSource>();
				Assert.True(bgm.isPlaying && bgm.loop);
				music.Stop();
				Assert.False(bgm.isPlaying);
				music.Play();
				Assert.True(bgm.isPlaying);
				// Switching sound off in the save data is expected to mute the listener within one
				// frame.
				DataManager.GetDataManager().systemSaveData.setSound(false);
				Player.Frame();
				Assert.Equal(0f, AudioListener.volume);
			});
		}

		[Fact]
		public void SwfAnimationPlaysAt30FpsLoopsOrStopsAndCallsBack()
		{
			WithResources(w =>
			{
				var culture = System.Globalization.CultureInfo.CurrentCulture;
				// The movie data contains "2.0". Parsing under a comma-decimal culture would break
				// unless the reader ignores the current culture.
				System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");	// a device with comma decimals
				var data = Add<SwfTextures>(Go("Data"), "MovieClips", new[] { Resources.Load<TextAsset>("Swf/walk") },
					"Textures", Enumerable.Range(0, 3).Select(i => (Texture)new Texture2D(8, 8) { name = "f" + i }).ToArray());
				var view = Add<UITexture>(Go("View"));
				var anim = Add<SwfAnimation>(Go("Anim"), "SourceSWFdata", data.gameObject, "SampleTexture", view.gameObject);
				var seen = new List<string>();
				int finished = 0;
				anim.onFrame = a => seen.Add(view.mainTexture.name + "@" + view.transform.localPosition.x + "x" + view.transform.localScale.x);
				anim.onFinish = a => finished++;
				Assert.True(anim.gotoAndPlay("walk", 1, 1f, 1));
				Player.Run(0.3f);
				// The 8-wide textures sit at x −4 when the scale is 1, and at x −8 when it is 2.
				// The same three frames repeat while looping.
				Assert.StartsWith("f0@-4x1 f1@-8x2 f2@-4x1 f0@-4x1 f1@-8x2", string.Join(" ", seen));
				Assert.Equal(8, view.width);
				anim.setLoop(false);
				Player.Run(0.2f);
				Assert.True(finished == 1 && !anim.Playing);
				Assert.Equal("f2", view.mainTexture.name);
				anim.reserveNextPlayInformation("walk", 2, 1f, 0, true);
				anim.gotoAndPlay("walk", 3);
				seen.Clear();
				Player.Run(0.3f);
				Assert.Equal(3, finished);
				// Only the texture name, the first two characters of each entry, is compared here.
				Assert.Equal("f2 f1 f2", string.Join(" ", seen.Select(x => x.Substring(0, 2))));
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}, "Swf/walk.txt", "1,2,3\n1,0,0,0,1,1,0,255,a\n1,1,10,0,2.0,1.0,0,255,a\n1,2,20,0,1,1,0,255,a");
		}

		[Fact]
		public void GeneratorEmitsFallingElementsAndRecyclesThem()
		{
			InWorld(w =>
			{
				var spark = Go("Spark", null, false);
				var gen = Go("Gen", null, false);
				var cube = Add<ObjectGenerator>(gen);
				// Over a duration of 1 s at 10 per second, the generator emits ten elements.
				Set(cube.baseInformation, "Duration", 1f, "GenerateNumPerSec", 10f);
				Set(cube.element, "LifeTime", 0.25f, "AttachObject", spark, "Speed", 3f);
				Set(cube.gravity.Direction, "XYZ", new Vector3(0, -2, 0), "ForcePerSec", 1f);
				Set(cube.emitter.Cube, "Active", true, "Direction", new Vector3(1, 0, 0), "DirectionSize", 1f);
				gen.SetActive(true);
				Player.Run(0.2f);
				var first = gen.transform.Find("Gen_0");
				// The emitter points along +x and gravity pulls along −y. After 0.2 s the first
				// element is right of and below the generator.
				Assert.True(first.localPosition.x > 0 && first.localPosition.y < 0);
				Player.Run(1.2f);
				// Ten elements were emitted, each living 0.25 s. Spent ones are reused, so only
				// three to five children exist at any time.
				Assert.InRange(gen.transform.childCount, 3, 5);	// ten emitted, the spent ones used again
				Assert.All(gen.GetComponentsInChildren<Element_Gravity>(), e => Assert.False(e.transform.GetChild(0).gameObject.activeSelf));

				var coneGo = Go("Cone", null, false);
				var cone = Add<ObjectGenerator>(coneGo);
				Set(cone.baseInformation, "GenerateNumPerSec", 10f);
				Set(cone.element, "LifeTime", 1f, "AttachObject", spark);
				// An angle of 0 and a radius of 0 make the cone a single ray along +y.
				Set(cone.emitter.Cone, "Active", true, "CenterVector", new Vector3(0, 1, 0), "AngleDegree", 0f, "Radius", 0f);
				coneGo.SetActive(true);
				Player.Run(0.2f);
				Vector3 pos = coneGo.transform.GetChild(0).localPosition;
				Assert.True(pos.y > 0 && Math.Abs(pos.x) < 0.01f && Math.Abs(pos.z) < 0.01f);
			});
		}

		[Fact]
		public void SmallPartsDoTheirJobs()
		{
			InWorld(w =>
			{
				var lang = Go("Lang", null, false);
				var list = Add<UIPopupList>(lang);
				Add<LanguageSelection>(lang);
				lang.SetActive(true);
				Player.Frame();
				list.value = "Chinese";
				Assert.Equal("Chinese", Localization.language);

				var main = Add<Camera>(Go("Main"));
				GameObject tl = Go("TL"), br = Go("BR");
				tl.transform.localPosition = new Vector3(-0.5f, 0.5f, 0);
				br.transform.localPosition = new Vector3(0.5f, -0.5f, 0);
				var vp = Go("Viewport", null, false);
				var cam = Add<Camera>(vp);
				Add<UIViewport>(vp, "sourceCamera", main, "topLeft", tl.transform, "bottomRight", br.transform, "fullSize", 2f);
				vp.SetActive(true);
				Player.Frame();
				// The screen is 720 × 1280 after Player.Start. A 640-wide rect centred on it
				// starts at 40 / 720.
				Assert.Equal(new[] { 40f / 720, 0.25f, 640f / 720, 0.5f, 1f }, new[] { cam.rect.x, cam.rect.y, cam.rect.width, cam.rect.height, cam.orthographicSize });

				Add<SuspendChecker>(Go("Suspend"));
				Player.Frame();
				Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
				Player.ApplicationPause(true);
				// The sleep timeout is NeverSleep while the app runs and returns to SystemSetting
				// on pause.
				Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);

				var vram = Add<UILabel>(Go("VRAM"), "text", "debug");
				Add<TextVRAM>(vram.gameObject);
				Player.Frame();
				// Player.Start sets the platform to Android, so the label is emptied.
				Assert.Equal("", vram.text);	// shown on the Windows player only

				var go = Go("Holder");
				var stack = ParameterStacker.GetObject(go);
				// GetObject returns the same stacker for the same GameObject on every call.
				Assert.Same(stack, ParameterStacker.GetObject(go));
				stack.SetString("k", "v");
				Assert.True(stack.isEqualValue("k", "v") && !stack.isEqualValue("k", "w") && !stack.isEqualValue("x", "v"));
				int n = 0;
				LambdaCallback.Create(go, () => n++).Exec();
				var keep = LambdaCallback.Create(go, () => n++, false);
				keep.Exec();
				keep.Exec();
				Player.Frame();
				// n is 3: one from the one-shot callback and two from the kept one. The one-shot
				// component is removed by the next frame, which leaves a single LambdaCallback
				// until Clean.
				Assert.Equal(3, n);
				Assert.Single(go.GetComponents<LambdaCallback>());
				LambdaCallback.Clean(go);
				Player.Frame();
				Assert.Empty(go.GetComponents<LambdaCallback>());

				BackDL dl = CommonManager.GetInstance().GetOptionManager<BackDL>();	// ResetBackDL swaps it for a fresh downloader
				GameObject dlo = dl.gameObject;
				Add<ResetBackDL>(dlo);
				Player.Frame();
				// After one frame, the old BackDL compares to null and a new BackDL sits on the
				// same object. ResetBackDL has removed itself.
				Assert.True(dl == null && dlo.GetComponent<BackDL>() != null && dlo.GetComponent<ResetBackDL>() == null);
			});
		}

		[Fact]
		public void PopupsNothingOpensWorkWhenOpened()
		{
			InWorld(w =>
			{
				var p = Add<Probe>(Go("P"));
				var net = Add<NetConnectErrorPopup>(Go("Net"));
				net.InitParam(p.gameObject);
				net.OnOK();
				// OnOK sends OnPopupOK to the object given to InitParam, and Probe records that as
				// "OK".
				Assert.Equal("OK", p.got.Last());

				var pp = Go("Present", null, false);
				var code = Add<UILabel>(Go("Code", pp), "text", "code?");
				var present = Add<PresentPopup>(pp, "PresentCode", code);
				pp.SetActive(true);
				present.SetPresentBack(p.gameObject, "Got");
				present.Present();
				Player.Run(0.5f);
				// With the placeholder text still in the code label, Present opens a two-button
				// popup instead of calling back.
				Assert.Equal("請輸入禮物代碼", w.Label(Popups + "TwoButtonPopup(Clone)/Mess"));
				code.text = "ABC123";
				present.Present();
				Assert.Equal("ABC123", p.got.Last());

				var rec = Go("Recovery");
				Add<UIWindow>(rec);
				Add<RecoveryPopup>(rec);
				Player.Frame();
				rec.SendMessage("OnCancel");
				Player.Run(0.5f);
				// Cancelling the recovery popup closes its window. The object is destroyed within
				// half a second.
				Assert.True(rec == null);

				var op = Go("UseWing", null, false);
				var use = Add<UseWingOperation>(op, "WingFall", Go("Fall", op));
				int restarts = 0;
				use.SetRestartCallBack(() => restarts++);
				op.SetActive(true);
				Player.Frame();	// it uses a wing at once (auto use)
				var buy = Add<BuyOneWingPopup>(Go("Buy"));
				buy.InitParameter(use);
				buy.OnCancel();	// not bought: the wing check runs again
				// The first restart comes from the automatic use on the first frame. Cancelling
				// the purchase triggers the second, and two wings remain.
				Assert.Equal(2, restarts);
				Assert.Equal(2, DataManager.GetDataManager().limiterItems.WingNum);
			});
		}
	}
}

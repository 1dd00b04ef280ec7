// The console host: it plays the Unity player's part (data folder, game server stand-in, scene 0, frames)
// and turns the commands read on standard input into touches through NGUI's UICamera.
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		// Used when no --data is given; the folder is created below if it does not exist yet.
		string data = Path.Combine(Path.GetTempPath(), "novelapp-data");
		string scene = null;
		// Flags are read as pairs and ++i consumes the value, so a flag in last place with nothing
		// after it is ignored, as is any unknown word.
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--data") data = args[++i];
			else if (args[i] == "--scene") scene = args[++i];
		}
		Directory.CreateDirectory(data);
		System.Reflection.Assembly.Load("Game");

		var server = new GameServer.Server(data);
		server.ResourceFolder = Path.Combine(Player.AssetsRoot, "Download");
		server.Start();
		// HostPath gets the URL of the server started just above.
		MobaFramework.HostPath = server.Url;
		Console.WriteLine("server " + server.Url);

		Player.Start(data);
		// With no --scene, scene 0 is loaded and one frame is run before any input is read.
		if (scene != null) Player.LoadScene(scene);
		else { Application.LoadLevel(0); Player.Frame(); }

		string line;
		while (!Application.isQuit && (line = Console.ReadLine()) != null)
		{
			// Splits off only the command word: "type Root/Name hello world" gives "type" and
			// "Root/Name hello world", and the type case then splits that into the target and the
			// text "hello world".
			string[] w = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			string rest = w.Length > 1 ? w[1] : "";
			try
			{
				switch (w[0])
				{
				case "tap": UICamera.Tap(Target(rest)); break;
				case "flick":
					string[] f = rest.Split(' ');
					// Needs a target and two numbers; if one is missing the index throws and the
					// catch prints the message.
					UICamera.Flick(Target(f[0]), Num(f[1]), Num(f[2]));
					break;
				case "type":
					string[] t = rest.Split(' ', 2);
					UICamera.Type(Target(t[0]), t.Length > 1 ? t[1] : "");
					break;
				// continue skips the Frame call at the end of the loop, as the unknown-command
				// case does.
				case "wait": Player.Run(Num(rest)); continue;
				case "show": foreach (GameObject root in Player.Roots()) Show(root, ""); break;
				case "load": Application.LoadLevel(rest); break;
				case "quit": Application.Quit(); break;
				default: Console.WriteLine("unknown command: " + w[0]); continue;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
			Player.Frame();
		}
		server.Stop();
		return 0;
	}

	/// <summary>
	/// Invariant culture makes "0.5" parse the same in every locale.
	/// </summary>
	static float Num(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static GameObject Target(string path)
	{
		GameObject go = Player.Find(path);
		// The message reaches the console through the catch in Main.
		if (go == null) throw new ArgumentException("no active object " + path);
		return go;
	}

	static void Show(GameObject go, string indent)
	{
		// An inactive object is skipped together with all of its children.
		if (!go.activeSelf) return;
		string s = indent + go.name;
		UILabel label = go.GetComponent<UILabel>();
		if (label != null) s += " \"" + label.text + "\"";
		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite != null) s += " sprite=" + sprite.spriteName;
		UITexture tex = go.GetComponent<UITexture>();
		if (tex != null && tex.mainTexture != null) s += " texture=" + tex.mainTexture.name;
		UIInput input = go.GetComponent<UIInput>();
		if (input != null) s += " input=\"" + input.value + "\"";
		UIWidget widget = go.GetComponent<UIWidget>();
		// Alpha and scale are printed only when they differ from 1.
		if (widget != null && widget.alpha < 1f) s += " alpha=" + widget.alpha.ToString("0.##", CultureInfo.InvariantCulture);
		Vector3 sc = go.transform.localScale;
		if (sc.x != 1f || sc.y != 1f) s += string.Format(CultureInfo.InvariantCulture, " scale={0:0.##},{1:0.##}", sc.x, sc.y);
		foreach (AudioSource audio in go.GetComponents<AudioSource>())
			if (audio.lastOneShot != null) s += " played=" + audio.lastOneShot.name;	// the last sound played once (SE)
		foreach (AudioSource audio in go.GetComponents<AudioSource>())
			if (audio.isPlaying && audio.clip != null) s += " playing=" + audio.clip.name + (AudioListener.volume < 1f ? " (listener volume " + AudioListener.volume.ToString("0.##", CultureInfo.InvariantCulture) + ")" : "");
		Console.WriteLine(s);
		// Siblings of one name (pooled text characters) are listed as they read: top to bottom, left to right.
		var children = new List<Transform>();
		for (int i = 0; i < go.transform.childCount; i++) children.Add(go.transform.GetChild(i));
		// Groups keep the order of each name's first index. For example, children A(y=0), B,
		// A(y=10) print as A(y=10), A(y=0), B.
		foreach (Transform child in children.OrderBy(c => children.FindIndex(d => d.name == c.name)).ThenBy(c => -c.localPosition.y).ThenBy(c => c.localPosition.x))
			Show(child.gameObject, indent + "  ");
	}
}

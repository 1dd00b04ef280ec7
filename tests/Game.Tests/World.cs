// Test helper: one fresh game world per test, started as the host starts it.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Gives each test a fresh temporary data folder, a local game server on it and a game player
	/// started on that folder, with the framework pointed at the server and the store set not to
	/// pay. Helpers find active objects by path, tap them and run frames, read labels, capture
	/// console output and wait for scene loads. Tests run one at a time, set by the assembly
	/// attribute, because Player, MobaFramework and the catalog are shared statically.
	/// </summary>
	public class World : IDisposable
	{
		public readonly string Data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		public readonly GameServer.Server Server;

		public World(bool serverUp = true)
		{
			Directory.CreateDirectory(Data);
			Server = new GameServer.Server(Data);
			if (serverUp) Server.Start();
			MobaFramework.HostPath = Server.Url;
			MobaFramework.StorePaysForTests = false;
			Player.Start(Data);
		}

		public void Load(string scene, float seconds = 2f)
		{
			Player.LoadScene(scene);
			Player.Run(seconds);
		}

		public GameObject Find(string path)
		{
			GameObject go = Player.Find(path);
			// Fails the test with the path in the message instead of returning null.
			Assert.True(go != null, "no active object " + path);
			return go;
		}

		public void Tap(string path, float seconds = 1f)
		{
			UICamera.Tap(Find(path));
			Player.Run(seconds);
		}

		public string Label(string path)
		{
			return Find(path).GetComponent<UILabel>().text;
		}

		public static bool Shown(string path)
		{
			return Player.Find(path) != null;
		}

		// What the game prints while a runs.
		public static string Printed(Action a)
		{
			TextWriter old = Console.Out, sw = new StringWriter();
			Console.SetOut(sw);
			try { a(); } finally { Console.SetOut(old); }
			// Carriage returns are removed so expected text can use "\n" alone.
			return sw.ToString().Replace("\r", "");
		}

		// Runs frames until the scene is loaded.
		public static void Reaches(string scene)
		{
			// Gives up after 300 frames, so a scene that never loads fails the assertion.
			for (int i = 0; i < 300 && Application.loadedLevelName != scene; i++) Player.Frame();
			Assert.Equal(scene, Application.loadedLevelName);
		}

		public void Dispose()
		{
			Server.Stop();
			Player.Start(Data);
			// An IOException on delete is ignored, which can leave the folder in the temp
			// directory.
			try { Directory.Delete(Data, true); } catch (IOException) { }
		}
	}
}

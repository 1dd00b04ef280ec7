// Stand-in for Unity's engine part: the player's frame loop and scene switching; the entry the host and the tests call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Player
	{
		public static string AssetsRoot = Path.Combine(AppContext.BaseDirectory, "Assets");
		internal static string pendingScene;

		/// <summary>Resets the world: every object (DontDestroyOnLoad ones too) is dropped after their OnDestroy, time starts at 0,
		/// platform/screen/reachability go back to their defaults (set them after Start).</summary>
		public static void Start(string dataFolder)
		{
			// OnDestroy runs first, so that the old world's scripts let go of static events.
			foreach (MonoBehaviour mb in World.behaviours.ToArray()) if (mb.awoken && !mb.destroyed && !mb.go.asset) World.Call(mb, "OnDestroy");
			World.silent = true;
			try
			{
				// Prefab templates stay usable: a loaded asset held by a static (OptionalManagerSettings) outlives the reset.
				foreach (GameObject g in World.objects.ToArray()) { if (g.asset) continue; foreach (Component c in g.components) c.destroyed = true; g.destroyed = true; }
				World.objects.Clear(); World.behaviours.Clear(); World.coroutines.Clear(); World.pendingDestroy.Clear();
				foreach (WWW w in WWW.pending.ToArray()) w.Dispose();
				WWW.pending.Clear();
			}
			finally { World.silent = false; }
			AssetFiles.Reset();
			pendingScene = null;
			Time.time = Time.realtimeSinceStartup = 0; Time.frameCount = 0; Time.timeScale = 1;
			Application.isQuit = false;
			Application.platform = RuntimePlatform.Android;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Application.targetFrameRate = -1;
			Screen.SetResolution(720, 1280, true);
			AudioListener.volume = 1;
			Application.loadedLevelName = "";
			dataFolder = Path.GetFullPath(dataFolder);
			Application.persistentDataPath = Path.Combine(dataFolder, "persistent");
			Application.temporaryCachePath = Path.Combine(dataFolder, "cache");
			Directory.CreateDirectory(Application.persistentDataPath);
			Directory.CreateDirectory(Application.temporaryCachePath);
		}

		/// <summary>One frame: Starts, Update, coroutines, LateUpdate, end-of-frame coroutines, deferred destroys, pending LoadLevel.</summary>
		public static void Frame()
		{
			Time.frameCount++;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += Time.step;
			WWW.PollAll();
			for (bool again = true; again;)
			{
				again = false;
				foreach (MonoBehaviour mb in World.behaviours.ToArray())
					if (!mb.started && mb.awoken && !mb.destroyed && mb.enabled && mb.go.activeInHierarchy)
					{
						mb.started = again = true;
						World.Call(mb, "Start");
					}
			}
			Each("Update");
			foreach (Coroutine co in World.coroutines.ToArray()) if (co.Ready(false)) co.Step();
			Each("LateUpdate");
			foreach (Coroutine co in World.coroutines.ToArray()) if (co.Ready(true)) co.Step();
			World.FlushDestroys();
			if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				foreach (GameObject g in Roots().Where(g => !g.keep).ToArray()) World.DestroyNow(g);
				World.FlushDestroys();
				AssetFiles.LoadScene(scene);
			}
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in World.behaviours.ToArray())
				if (mb.started && !mb.destroyed && mb.enabled && mb.go.activeInHierarchy) World.Call(mb, message);
		}

		/// <summary>Sends OnApplicationPause(paused) to every live script, as the player does when the app goes to or from the background.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in World.behaviours.ToArray())
				if (!mb.destroyed && mb.awoken) { var m = World.FindMethod(mb.GetType(), "OnApplicationPause", true); if (m != null) World.Invoke(mb, m, paused); }
		}

		/// <summary>Runs frames of 1/30 s for the given game time.</summary>
		public static void Run(float seconds)
		{
			int n = (int)Math.Round(seconds / Time.step);
			for (int i = 0; i < n && !Application.isQuit; i++) Frame();
		}

		/// <summary>Application.LoadLevel(name), then one frame (the scene is loaded at its end).</summary>
		public static void LoadScene(string name)
		{
			Application.LoadLevel(name);
			Frame();
		}

		/// <summary>The active object at "Root/Child/Grandchild" among all roots (scene and DontDestroyOnLoad).</summary>
		public static GameObject Find(string path)
		{
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject r in Roots())
			{
				if (r.name != parts[0] || !r.activeInHierarchy) continue;
				Transform t = r.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
					t = t.children.FirstOrDefault(c => !c.destroyed && c.go.name == parts[i] && c.go.activeInHierarchy);
				if (t != null) return t.gameObject;
			}
			return null;
		}

		/// <summary>Live root objects in creation order (prefab templates excluded).</summary>
		public static IEnumerable<GameObject> Roots()
		{
			return World.objects.Where(g => !g.destroyed && !g.asset && g.transform.parentT == null).ToList();
		}
	}
}

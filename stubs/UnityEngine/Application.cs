// Stand-in for Unity's engine part: Application, Time, Screen, Debug, SystemInfo, Handheld, GUI and their enums.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum ScreenOrientation { Unknown, Portrait }
	public enum FontStyle { Normal, Bold }
	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }
	public struct Resolution { public int width; }

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath { get; set; } = "";
		public static string temporaryCachePath { get; set; } = "";
		public static string dataPath { get { return Player.AssetsRoot; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>Set by Quit(); the host reads it and stops.</summary>
		public static bool isQuit { get; set; }
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>
		/// Only prints the URL in this stub; Unity's OpenURL opens it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		public static void Quit() { Console.WriteLine("Quit"); isQuit = true; }
		public static void LoadLevel(string name) { Player.pendingScene = name; }
		public static void LoadLevel(int index)
		{
			string[] b = AssetFiles.BuildScenes();
			if (index < 0 || index >= b.Length) { Debug.LogError("Level " + index + " is not in the build list"); return; }
			Player.pendingScene = b[index];
		}
	}

	public static class Time
	{
		public const float step = 1f / 30f;
		public static float time { get; internal set; }
		/// <summary>
		/// A fixed 1/30 s times timeScale in this stub; Unity's deltaTime is the measured length of
		/// the last frame, scaled.
		/// </summary>
		public static float deltaTime { get { return step * timeScale; } }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public static class Screen
	{
		static int w = 720, h = 1280;
		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static float dpi { get; set; } = 320;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static Resolution currentResolution { get { return new Resolution { width = w }; } }
		/// <summary>
		/// The fullscreen argument is ignored here; only the width and height that Screen reports
		/// change.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }
		public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
		public static void LogException(Exception e) { Console.WriteLine("[Exception] " + e); }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Always 4096 in this stub; Unity reports the limit of the device's graphics hardware.
		/// </summary>
		public static int maxTextureSize { get { return 4096; } }
	}

	public static class Handheld
	{
		public static void StopActivityIndicator() { }
	}

	public static class GUI
	{
		public static void Label(Rect position, string text) { }
	}
}

// Stand-in for Unity's engine part: Application, Time, Screen, Debug, SystemInfo, Handheld, GUI and their enums.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }
	public struct Resolution { public int width, height, refreshRate; }

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath { get; set; } = "";
		public static string temporaryCachePath { get; set; } = "";
		public static string dataPath { get { return Player.AssetsRoot; } }
		public static string streamingAssetsPath { get { return Path.Combine(Player.AssetsRoot, "StreamingAssets"); } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static string version { get { return "1.0"; } }
		public static string systemLanguage { get { return "ChineseTraditional"; } }
		/// <summary>Set by Quit(); the host reads it and stops.</summary>
		public static bool isQuit { get; set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static int levelCount { get { return AssetFiles.BuildScenes().Length; } }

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
		public static float deltaTime { get { return step * timeScale; } }
		public static float unscaledDeltaTime { get { return step; } }
		public static float unscaledTime { get { return realtimeSinceStartup; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get { return time - levelStart; } }
		internal static float levelStart;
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
		public static bool fullScreen { get; set; } = true;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static Resolution currentResolution { get { return new Resolution { width = w, height = h, refreshRate = 60 }; } }
		public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Console.WriteLine("[Exception] " + e); }
		public static void LogException(Exception e, Object context) { LogException(e); }
		public static void Break() { }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
	}

	public static class SystemInfo
	{
		public static int maxTextureSize { get { return 4096; } }
		public static string deviceUniqueIdentifier { get { return "stand-in-device"; } }
		public static string deviceModel { get { return "StandIn"; } }
		public static string operatingSystem { get { return "Android OS 4.4"; } }
		public static int systemMemorySize { get { return 2048; } }
	}

	public static class Handheld
	{
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
		public static void Vibrate() { }
	}

	public static class GUI
	{
		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return false; }
		public static Color color { get; set; } = Color.white;
	}
}

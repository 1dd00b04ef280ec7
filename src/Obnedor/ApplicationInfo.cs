/*
 * Version values for the app and its resources. Each resource value lives in its own text file
 * under persistentDataPath; it is read on every get, written on every set, and falls back to a
 * default when the file does not exist.
 */
using System.IO;
using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// アプリとリソースのバージョン情報（設定値はセーブデータと同じ場所に保存）
	/// </summary>
	public static class ApplicationInfo
	{
		public static string AppVersion
		{
			get { return "1.0.0"; }
		}

		public static string PlatformID
		{
			get { return Application.platform.ToString(); }
		}

		public static string ResourceVersion
		{
			get { return Load("resource_version", "0.0.0"); }
			set { Save("resource_version", value); }
		}

		public static string ResourceFiles
		{
			// Its value names the list file that BackDL downloads and caches.
			get { return Load("resource_files", "resource_files"); }
			set { Save("resource_files", value); }
		}

		public static string ResourceManagingSystemVersion
		{
			get { return Load("resource_managing_system_version", "0.0.0"); }
			set { Save("resource_managing_system_version", value); }
		}

		private static string FilePath(string key)
		{
			// For example, key resource_version maps to persistentDataPath +
			// "/orepri_resource_version.txt".
			return Application.persistentDataPath + "/orepri_" + key + ".txt";
		}

		private static string Load(string key, string defaultValue)
		{
			string path = FilePath(key);
			return File.Exists(path) ? File.ReadAllText(path) : defaultValue;
		}

		private static void Save(string key, string value)
		{
			File.WriteAllText(FilePath(key), value);
		}
	}
}

// Stands in for the Google Play expansion-file (OBB) downloader: the expansion is the host's data folder.
using System.IO;

public static class GooglePlayDownloader
{
	public static string GetExpansionFilePath() { return MobaFramework.DataFolder; }
	public static string GetMainOBBPath(string expansionFilePath) { return Directory.Exists(expansionFilePath) ? expansionFilePath : null; }
	public static void FetchOBB() { }
}

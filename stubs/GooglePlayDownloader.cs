// Stand-in for the Google Play OBB downloader (an Android plug-in). The expansion folder is named
// by the OBB_EXPANSION_PATH setting, with the repo's example/obb as default; no store can be
// reached here, so a fetch only logs that a download was asked for.
using System;
using System.IO;
using System.Linq;

public static class GooglePlayDownloader
{
    public static string GetExpansionFilePath() =>
        Environment.GetEnvironmentVariable("OBB_EXPANSION_PATH") is string p && p.Length > 0 ? p : Path.Combine(AppContext.BaseDirectory, "obb");

    public static string GetMainOBBPath(string expansionFilePath) => Find(expansionFilePath, "main.*.obb");

    public static string GetPatchOBBPath(string expansionFilePath) => Find(expansionFilePath, "patch.*.obb");

    static string Find(string folder, string pattern) =>
        Directory.Exists(folder) ? Directory.GetFiles(folder, pattern).OrderBy(f => f).FirstOrDefault() : null;

    public static void FetchOBB() => UnityEngine.Debug.Log("GooglePlayDownloader: no expansion file; a download was asked for, but no store can be reached here.");
}

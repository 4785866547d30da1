// Stand-in for ZPlayerPrefs, a third-party Unity plug-in: the preferences are kept, without encryption,
// in a JSON file, so that what is saved is there at the next start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public static class ZPlayerPrefs
{
    public static string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "retail-terminal", "prefs.json");

    private static Dictionary<string, string> Load()
    {
        return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
    }

    public static string GetString(string key)
    {
        return Load().TryGetValue(key, out string value) ? value : "";
    }

    public static bool HasKey(string key)
    {
        return Load().ContainsKey(key);
    }

    public static void SetString(string key, string value)
    {
        var prefs = Load();
        prefs[key] = value;
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
    }
}

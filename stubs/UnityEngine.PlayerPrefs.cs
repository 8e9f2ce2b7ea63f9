/*
 * Stand-in for UnityEngine.PlayerPrefs: the values live in one JSON file, the host's --prefs file
 * or else playerprefs.json in the user's config folder, read at first use and written on Save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>Host: the file the values are kept in.</summary>
        public static string path;
        private static Dictionary<string, string> values;

        private static string File => path ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "pet-game", "playerprefs.json");

        private static Dictionary<string, string> Values => values ??= System.IO.File.Exists(File)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
            : new Dictionary<string, string>();

        public static int GetInt(string key) => Values.TryGetValue(key, out string value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : 0;

        public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);

        public static string GetString(string key) => Values.TryGetValue(key, out string value) ? value : "";

        public static void SetString(string key, string value) => Values[key] = value;

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(File)));
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
        }

        internal static void Reset()
        {
            path = null;
            values = null;
        }
    }
}

// Stand-in for the Xam.Plugins.Settings package (Plugin.Settings), which no registry here serves.
// On the phone the values live in the platform's preferences; here they live in a plain text file
// (one "key=value" a line) in the user's folder, so they survive a restart as on the phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        int GetValueOrDefault(string key, int defaultValue);
        string GetValueOrDefault(string key, string defaultValue);
        bool AddOrUpdateValue(string key, int value);
        bool AddOrUpdateValue(string key, string value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    internal class FileSettings : ISettings
    {
        private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cashmobile", "settings.txt");

        private Dictionary<string, string> Read()
        {
            if (!File.Exists(FilePath)) return new Dictionary<string, string>();
            return File.ReadAllLines(FilePath).Where(l => l.Contains("="))
                .Select(l => l.Split(new[] { '=' }, 2)).GroupBy(p => p[0]).ToDictionary(g => g.Key, g => g.Last()[1]);
        }

        public int GetValueOrDefault(string key, int defaultValue)
            => Read().TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;

        public string GetValueOrDefault(string key, string defaultValue)
            => Read().TryGetValue(key, out var v) ? v : defaultValue;

        public bool AddOrUpdateValue(string key, int value) => AddOrUpdateValue(key, value.ToString());

        public bool AddOrUpdateValue(string key, string value)
        {
            lock (this)
            {
                var values = Read();
                values[key] = value ?? "";
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
                return true;
            }
        }
    }
}

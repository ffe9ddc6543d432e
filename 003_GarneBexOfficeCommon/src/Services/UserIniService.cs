/*
 * Reads and writes single values in a user-level INI file, rereading the whole file on every call
 * and rewriting it whole on each write. Both operations use FindKey to locate a key line inside
 * its section. A write replaces that line, inserts right after an existing section header, or
 * appends a new section at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GarneBex.OfficeCommon.Services
{
    /// <summary>
    /// The user's settings file, %APPDATA%\GarneBex\GarneBex.ini: "[Section]" lines followed by
    /// "Key=Value" lines.
    /// </summary>
    public class UserIniService
    {
        private static readonly Lazy<UserIniService> _instance = new Lazy<UserIniService>(() => new UserIniService());

        private readonly string _path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GarneBex", "GarneBex.ini");

        public static UserIniService Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// Empty when the file, the section or the key is missing.
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            var lines = ReadLines();
            var at = FindKey(lines, section, key);
            // The value is everything after the first '=' of the untrimmed line, so "Theme = Dark
            // " gives " Dark ".
            return at < 0 ? string.Empty : lines[at].Substring(lines[at].IndexOf('=') + 1);
        }

        public void IniWriteValue(string section, string key, string value)
        {
            var lines = ReadLines();
            var entry = key + "=" + value;
            var at = FindKey(lines, section, key);
            if (at >= 0)
            {
                lines[at] = entry;
            }
            else
            {
                var header = lines.FindIndex(l => l.Trim() == "[" + section + "]");
                if (header < 0)
                {
                    lines.Add("[" + section + "]");
                    lines.Add(entry);
                }
                else
                {
                    // A new key goes directly under the header, ahead of the section's existing
                    // keys.
                    lines.Insert(header + 1, entry);
                }
            }

            // The folder is created on first write. Reads need no folder, because a missing file
            // reads as no lines.
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllLines(_path, lines);
        }

        private List<string> ReadLines()
        {
            return File.Exists(_path) ? File.ReadAllLines(_path).ToList() : new List<string>();
        }

        private static int FindKey(List<string> lines, string section, string key)
        {
            var inSection = false;
            for (var i = 0; i < lines.Count; i++)
            {
                var line = lines[i].Trim();
                if (line.StartsWith("["))
                {
                    // Every header line switches the current section, so a key matches only
                    // between its own header and the next one. Section and key names compare
                    // case-sensitively, and the text inside the brackets is not trimmed.
                    inSection = line == "[" + section + "]";
                }
                else if (inSection && line.Contains("=") && line.Substring(0, line.IndexOf('=')).Trim() == key)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}

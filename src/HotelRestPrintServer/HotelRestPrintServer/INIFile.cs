/*
 * Reads the whole file once, at construction, into nested case-insensitive dictionaries keyed by
 * section and then by key. Lookups are answered from memory, with a default supplied by the
 * caller. Blank lines and lines that start with ; are skipped, but a ; later in a line stays part
 * of the value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace HotelRestPrintServer
{
    /// <summary>
    /// Reads a settings file of [SECTION] and key=value lines; names are case-insensitive
    /// </summary>
    public class INIFile
    {
        private Dictionary<string, Dictionary<string, string>> sections;

        public INIFile(string path)
        {
            this.sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> section = null;

            foreach (string fileLine in File.ReadAllLines(path))
            {
                string line = fileLine.Trim();
                if (line.Length == 0 || line.StartsWith(";")) continue;

                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string name = line.Substring(1, line.Length - 2).Trim();
                    // A repeated section header reuses the existing dictionary, so its keys merge,
                    // and a repeated key keeps its last value.
                    if (!this.sections.TryGetValue(name, out section))
                    {
                        section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        this.sections[name] = section;
                    }
                    continue;
                }

                int equals = line.IndexOf('=');
                // Lines before the first header, lines with no =, and lines that start with = are
                // ignored.
                if (equals > 0 && section != null)
                {
                    section[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
        }

        public string GetValue(string section, string key, string defaultValue)
        {
            Dictionary<string, string> keys;
            string value;
            if (this.sections.TryGetValue(section, out keys) && keys.TryGetValue(key, out value)) return value;
            return defaultValue;
        }

        public int GetValue(string section, string key, int defaultValue)
        {
            int value;
            // A missing or non-integer value gives the default; for example, Branch=main returns
            // defaultValue.
            if (int.TryParse(this.GetValue(section, key, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) return value;
            return defaultValue;
        }
    }
}

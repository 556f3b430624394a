/*
 * Keeps the instrument ini file as a list of lines: each call reads the whole file, then locates
 * the section header and the key with linear searches bounded by sectionEnd, and a write rewrites
 * the whole file. findSection and findKey return -1 for absent entries, which the public methods
 * turn into null or into new lines.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Utility
{
    /// <summary>
    /// Windows profile files in managed code: [section] lines followed by key=value lines, names
    /// compared without regard to case.
    /// </summary>
    public static class IniFiles
    {
        public static string GetInstrumentDataFilePath(string exePath)
        {
            // GetFullPath makes a relative exe path absolute first; the separator is appended so a
            // file name can be joined on directly.
            return Path.GetDirectoryName(Path.GetFullPath(exePath)) + Path.DirectorySeparatorChar;
        }

        public static string ReadInstrumentIni(string section, string key)
        {
            List<string> lines = readLines();
            int start = findSection(lines, section);
            int index = start < 0 ? -1 : findKey(lines, start, key);
            // The value is everything after the line's first '=', trimmed, so "Key = a=b" gives
            // "a=b"; a missing file, section or key gives null.
            return index < 0 ? null : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }

        /// <summary>Creates file, section and key as needed; a null key removes the whole section.</summary>
        public static void WriteInstrumentIni(string section, string key, string value)
        {
            List<string> lines = readLines();
            int start = findSection(lines, section);
            if (key == null)
            {
                // A null key with no such section changes nothing, yet the file is still rewritten
                // below and so created if absent.
                if (start >= 0)
                    lines.RemoveRange(start, sectionEnd(lines, start) - start);
            }
            else if (start < 0)
            {
                // A new section is appended at the end of the file with its one key.
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            else
            {
                int index = findKey(lines, start, key);
                // A new key goes after the section's last line, so ahead of the next header.
                if (index < 0)
                    lines.Insert(sectionEnd(lines, start), key + "=" + value);
                else
                    lines[index] = key + "=" + value;
            }
            // The whole file is rewritten on every call, whatever branch ran above.
            File.WriteAllLines(ApplicationSettings.iniPathInstrument, lines);
        }

        private static List<string> readLines()
        {
            string path = ApplicationSettings.iniPathInstrument;
            // ApplicationSettings.iniPathInstrument must be set beforehand; a file that does not
            // exist yet reads as no lines, so reads give null and the first write creates it.
            return File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
        }

        private static int findSection(List<string> lines, string section)
        {
            // Only the first matching header counts; a repeated section later in the file is never
            // read or changed.
            return lines.FindIndex(line => string.Equals(line.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The index after the section's last line.</summary>
        private static int sectionEnd(List<string> lines, int start)
        {
            // Any line whose first non-blank character is '[' ends the section, even one that is
            // not a well-formed header.
            int next = lines.FindIndex(start + 1, line => line.TrimStart().StartsWith("["));
            return next < 0 ? lines.Count : next;
        }

        private static int findKey(List<string> lines, int start, string key)
        {
            int end = sectionEnd(lines, start);
            for (int i = start + 1; i < end; i++)
            {
                int equals = lines[i].IndexOf('=');
                // equals > 0 skips lines without '=' and lines starting with it; the key part is
                // trimmed before the case-insensitive match, and the first match in the section
                // wins.
                if (equals > 0 && string.Equals(lines[i].Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}

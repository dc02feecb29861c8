using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace VALVODEX.Core.Media
{
    /// <summary>
    /// Reads and writes the "key=value" lines of an INI file. The keys are unique in the file, so a
    /// key is found whatever section it stands in.
    /// </summary>
    public static class IniFileUtil
    {
        /// <summary>
        /// Fills obj from the file; a missing key or a missing file leaves obj's own value.
        /// </summary>
        public static T ReadWithIgnoreSection<T>(string filePath, T obj)
        {
            if (!File.Exists(filePath)) return obj;

            var values = new Dictionary<string, string>();
            foreach (var line in File.ReadAllLines(filePath))
            {
                var key = GetKey(line);
                if (key != null) values[key] = line.Substring(line.IndexOf('=') + 1).Trim();
            }

            foreach (var property in GetProperties(typeof(T)))
            {
                string value;
                if (values.TryGetValue(property.Value, out value))
                {
                    property.Key.SetValue(obj, ConvertValue(value, property.Key.PropertyType));
                }
            }
            return obj;
        }

        /// <summary>
        /// Sets each key's value where its line stands. A new key goes to the end of the class's
        /// section, or before the first section when the class has none; every other line stays.
        /// </summary>
        public static void WriteWithIgnoreSection<T>(T obj, string filePath)
        {
            var lines = File.Exists(filePath) ? File.ReadAllLines(filePath).ToList() : new List<string>();
            var section = typeof(T).GetCustomAttribute<IniFileSectionAttribute>()?.Name;

            foreach (var property in GetProperties(typeof(T)))
            {
                var line = property.Value + "=" + Convert.ToString(property.Key.GetValue(obj), CultureInfo.InvariantCulture);
                var index = lines.FindIndex(l => GetKey(l) == property.Value);
                if (index >= 0)
                {
                    lines[index] = line;
                }
                else
                {
                    lines.Insert(GetInsertIndex(lines, section), line);
                }
            }
            File.WriteAllLines(filePath, lines);
        }

        private static IEnumerable<KeyValuePair<PropertyInfo, string>> GetProperties(Type type)
        {
            foreach (var property in type.GetProperties())
            {
                var attribute = property.GetCustomAttribute<IniFilePropertyAttribute>();
                if (attribute != null && !attribute.Ignore) yield return new KeyValuePair<PropertyInfo, string>(property, attribute.Key);
            }
        }

        private static string GetKey(string line)
        {
            var index = line.IndexOf('=');
            return index > 0 && !IsSection(line) ? line.Substring(0, index).Trim() : null;
        }

        private static bool IsSection(string line)
        {
            return line.TrimStart().StartsWith("[");
        }

        private static int GetInsertIndex(List<string> lines, string section)
        {
            if (section == null)
            {
                var first = lines.FindIndex(IsSection);
                return first >= 0 ? first : lines.Count;
            }

            var header = lines.FindIndex(l => l.Trim() == "[" + section + "]");
            if (header < 0)
            {
                lines.Add("[" + section + "]");
                return lines.Count;
            }

            var next = lines.FindIndex(header + 1, IsSection);
            var index = next >= 0 ? next : lines.Count;
            while (index - 1 > header && string.IsNullOrWhiteSpace(lines[index - 1])) index--;
            return index;
        }

        private static object ConvertValue(string value, Type type)
        {
            var underlyingType = Nullable.GetUnderlyingType(type);
            if (underlyingType != null)
            {
                if (value.Length == 0) return null;
                type = underlyingType;
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}

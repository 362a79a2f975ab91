using System;
using System.Reflection;
using System.Text;
using GalvoNex.OnlineInstaller;

namespace App.Registry
{
    /// <summary>
    /// Display texts of values for messages, argument lists and exception reports.
    /// </summary>
    public static class ValueFormatter
    {
        /// <summary>
        /// The display text of a value, cut to maxLength by Ellipsize; null gives an empty string.
        /// </summary>
        public static string Format(object value, int maxLength = int.MaxValue)
        {
            return StringExtensions.Ellipsize(ToText(value), maxLength);
        }

        /// <summary>
        /// The text of a value, empty for null.
        /// </summary>
        public static string ToText(object value)
        {
            return Convert.ToString(value) ?? string.Empty;
        }

        /// <summary>
        /// True when the value is not null and its text shows something.
        /// </summary>
        public static bool IsPrintable(object value)
        {
            return value != null && StringExtensions.HasText(ToText(value));
        }

        /// <summary>
        /// One "Name: value" line for each property of the value, indented by two spaces a level.
        /// Names in keysToExclude and properties whose getter throws are left out.
        /// </summary>
        public static string FormatProperties(object value, StringList keysToExclude, bool includeNonPublic, int level)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public;
            if (includeNonPublic)
            {
                flags |= BindingFlags.NonPublic;
            }

            var indent = new string(' ', 2 * level);
            var sb = new StringBuilder();
            foreach (var property in value.GetType().GetProperties(flags))
            {
                if (keysToExclude.ContainsValue(property.Name))
                {
                    continue;
                }

                string text;
                try
                {
                    text = Format(property.GetValue(value, null));
                }
                catch
                {
                    continue;
                }
                sb.AppendLine(indent + property.Name + ": " + text);
            }

            return sb.ToString();
        }
    }
}

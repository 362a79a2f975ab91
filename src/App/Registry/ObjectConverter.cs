namespace App.Registry
{
    /// <summary>
    /// Null-safe conversions of values to text.
    /// </summary>
    public static class ObjectConverter
    {
        /// <summary>
        /// The text, or an empty string for null.
        /// </summary>
        public static string A(string text)
        {
            return text ?? string.Empty;
        }

        /// <summary>
        /// The same display text as <see cref="ValueFormatter.Format"/>.
        /// </summary>
        public static string ToDisplayString(object value, int maxLength)
        {
            return ValueFormatter.Format(value, maxLength);
        }
    }
}

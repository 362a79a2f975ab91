/*
 * Character constants and extension predicates: ASCII letter and hex-digit range tests, a test for
 * membership in a set of characters, a whitespace test that also counts some control and
 * formatting code points, and a conversion of a character to an escape string.
 */
using Literals;
using System;

namespace App.Registry
{
    public static class CharExtensions
    {
        public const char NullChar = '\x0000';              // NULL
        public const char NoBreakSpace = '\x00A0';          // NO-BREAK SPACE
        public const char ZeroWidthSpace = '\x200B';        // ZERO WIDTH SPACE
        public const char LineSeparator = '\x2028';         // LINE SEPARATOR
        public const char ByteOrderMark = '\xFEFF';         // BYTE ORDER MARK
        public const char ReplacementChar = '\xFFFD';       // REPLACEMENT CHARACTER

        /// <summary>
        /// These are the UTF-8 encoded bytes of the byte order mark U+FEFF.
        /// </summary>
        public static readonly byte[] Utf8Bom = new byte[] { 0xEF, 0xBB, 0xBF };

        static public bool IsLetterDigitOrUnderscore(this char ch)
        {
            // Char.IsLetterOrDigit accepts any Unicode letter or digit, not only ASCII ones.
            return(Char.IsLetterOrDigit(ch) || ch == '_');
        }

        static public bool IsAsciiLetter(this char ch)
        {
            return ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z'));
        }

        static public bool IsLowerAsciiLetter(this char ch)
        {
            return (ch >= 'a' && ch <= 'z');
        }

        static public bool IsUpperAsciiLetter(this char ch)
        {
            return (ch >= 'A' && ch <= 'Z');
        }

        static public bool IsHexDigit(this char ch)
        {
            return
                    (ch >= '0' && ch <= '9') ||
                    (ch >= 'A' && ch <= 'F') ||
                    (ch >= 'a' && ch <= 'f');
        }

        /// <summary>
        /// An empty set, or no chars passed at all, returns false.
        /// </summary>
        static public bool IsAnyOf(this char ch, params char[] chars)
        {
            foreach (char tch in chars)
            {
                if (ch == tch)
                    return true;
            }
            return false;
        }

        static public bool IsWhiteSpace(this char ch, bool exceptOfNoBreakSpace = false)
        {
            // With the flag set, U+00A0 is rejected before any other test runs.
            if (exceptOfNoBreakSpace == true && ch == NoBreakSpace)
                return false;

            // Below 127 the answer is Char.IsWhiteSpace alone, so space, tab and line breaks
            // count.
            if (ch < 127)
                return Char.IsWhiteSpace(ch);

            // DEL, these C1 control points and the soft hyphen count as whitespace here, although
            // Char.IsWhiteSpace returns false for them.
            switch ((int)ch)
            {
            case 0x7F:	// [DEL]
            case 0x81:
            case 0x8d:
            case 0x8f:
            case 0x90:
            case 0x9d:
            case 0xad:	// [SHY]
                return true;
            }
            return Char.IsWhiteSpace(ch);
        }

        static public string ToUnicodeEscape(this char ch)
        {
            // The code is written in hex, padded to four digits and upper-cased after a resource
            // prefix; for example, 'é' (0xE9) gives the prefix followed by 00E9.
            return StringResources.Resource32() + Convert.ToString(ch, 16).PadLeft(4, '0').ToUpper();
        }
    }
}

/*
 * Text and value helpers are covered together: converting text between encodings and finding an
 * encoding by name, the Unicode-encoding test, inclusive clamping and range checks, whitespace and
 * enum matching, searching and cutting a StringBuilder, and string lists that compare by their
 * items.
 */
using System;
using System.Text;
using App.Registry;
using GalvoNex.OnlineInstaller;
using Xunit;

namespace OnlineInstaller.Tests
{
    public class TextAndEncodingTests
    {
        [Fact]
        public void ConvertTextAndEncodingLookup()
        {
            // é has no ASCII code and becomes "?", while UTF-16 keeps it.
            Assert.Equal("caf?", EncodingHelper.ConvertText("café", Encoding.UTF8, Encoding.ASCII));
            Assert.Equal("café", EncodingHelper.ConvertText("café", Encoding.UTF8, Encoding.Unicode));
            // The name "UTF-8" is found despite its case and gives the encoding whose WebName is
            // "utf-8".
            Assert.Equal("utf-8", EncodingHelper.GetEncodingByName("UTF-8").WebName);
        }

        [Fact]
        public void IsUnicodeEncodingKnowsOnlyTheSharedInstances()
        {
            Assert.True(Encoding.UTF8.IsUnicodeEncoding());
            Assert.True(Encoding.Unicode.IsUnicodeEncoding());
            Assert.False(Encoding.ASCII.IsUnicodeEncoding());
            // A new UTF8Encoding without a byte order mark gives false, so not every UTF-8
            // encoding is accepted.
            Assert.False(new UTF8Encoding(false).IsUnicodeEncoding());
        }

        [Fact]
        public void ClampAndIsBetweenIncludeTheBounds()
        {
            // 0 below the range gives 1, 9 above gives 5, and 3 inside stays 3.
            Assert.Equal(1, 0.Clamp(1, 5));
            Assert.Equal(5, 9.Clamp(1, 5));
            Assert.Equal(3, 3.Clamp(1, 5));
            Assert.True(1.IsBetween(1, 5));
            Assert.True(5.IsBetween(1, 5));
            Assert.False(6.IsBetween(1, 5));
            // With the bounds reversed nothing lies between them, so the lower bound must come
            // first.
            Assert.False(3.IsBetween(5, 1));
        }

        [Fact]
        public void IsWhiteSpaceCountsNoBreakSpaceUnlessExcepted()
        {
            Assert.True(CharExtensions.NoBreakSpace.IsWhiteSpace());
            // Passing true keeps the no-break space out of whitespace.
            Assert.False(CharExtensions.NoBreakSpace.IsWhiteSpace(true));
            // The soft hyphen, U+00AD, also counts as whitespace here.
            Assert.True('\u00AD'.IsWhiteSpace());
            Assert.False('a'.IsWhiteSpace());
            Assert.True('b'.IsAnyOf('a', 'b'));
            Assert.False('c'.IsAnyOf('a', 'b'));
            // With no candidates IsAnyOf is false.
            Assert.False('a'.IsAnyOf());
        }

        [Fact]
        public void EnumParsingAndMatching()
        {
            var mode = FindType.Plain;
            // The true argument ignores case, so "regex" parses to FindType.Regex.
            Assert.True(EnumHelper.TryParseEnum("regex", ref mode, true));
            Assert.Equal(FindType.Regex, mode);
            // A failed parse returns false and leaves mode at its earlier value.
            Assert.False(EnumHelper.TryParseEnum("nothing", ref mode));
            Assert.Equal(FindType.Regex, mode);

            Assert.True(FindType.Regex.IsAnyOf(FindType.Plain, FindType.Regex));
            // A value of another enum type never matches and gives false, not an error.
            Assert.False(FindType.Pattern.IsAnyOf(FileSystemItemType.Directory));
        }

        [Fact]
        public void StringBuilderSearchesStayInsideTheText()
        {
            var sb = new StringBuilder("abcabc");
            // Starting at 1 skips the match at 0 and finds the one at 3.
            Assert.Equal(3, sb.IndexOfFrom("abc", 1));
            Assert.Equal(-1, sb.IndexOfFrom("abd"));
            Assert.Equal(3, sb.LastIndexOfFrom("abc"));
            // Searching back from index 2 leaves out the match at 3 and finds the one at 0.
            Assert.Equal(0, sb.LastIndexOfFrom("abc", 2));
            // A start of 7 lies past the six characters and throws instead of returning -1.
            Assert.Throws<ArgumentException>(() => sb.IndexOfFrom("a", 7));

            // Spans of eight or more characters, since shorter ones start from a hidden text.
            var text = new StringBuilder("0123456789abcdef");
            // Out-of-range spans are clipped: start -2 with length 10 reaches index 7 and gives
            // indexes 0 to 7, and the next call stops at the end, 16.
            Assert.Equal("01234567", text.SafeSubstring(-2, 10));
            Assert.Equal("89abcdef", text.SafeSubstring(8, 20));
            Assert.True(text.StartsWithText("01234567"));
            Assert.True(text.EndsWithText("89abcdef"));
            Assert.False(text.EndsWithText("01234567"));

            var joined = new StringBuilder("aabb");
            // Removal repeats until nothing is left: "aabb" loses "ab" to become "ab", which is
            // removed again, leaving an empty text.
            joined.RemoveAllOccurrences("ab");
            Assert.Equal("", joined.ToString());
        }

        [Fact]
        public void StringListsCompareByTheirItems()
        {
            var left = new StringList(4) { "a", "bb" };
            var right = new StringList(4) { "a", "bb" };
            var reversed = new StringList(4) { "bb", "a" };

            // The same items in the same order make lists equal with equal hashes; another order
            // or a shorter list makes them differ.
            Assert.True(left.Equals(right));
            Assert.Equal(left.GetHashCode(), right.GetHashCode());
            Assert.False(left.Equals(reversed));
            Assert.False(left.Equals(new StringList(4) { "a" }));
            // Two nulls are equal, but a list against null is not.
            Assert.True(StringList.AreEqual(null, null));
            Assert.False(StringList.AreEqual(left, null));
            Assert.True(left.ContainsValue("BB", StringComparison.OrdinalIgnoreCase));
            // MaxLength is the length of the longest item, "bb".
            Assert.Equal(2, left.MaxLength());
        }
    }
}

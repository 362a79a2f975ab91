/*
 * Argument guards must hand back input that passes, and the pattern helper builds regexes from
 * plain, wildcard and regex search text. A filter list decides include or exclude for a path by
 * its rules. Guards are tried only with input that passes.
 */
using System.IO;
using System.Text.RegularExpressions;
using App.Registry;
using GalvoNex.OnlineInstaller;
using Xunit;

namespace OnlineInstaller.Tests
{
    public class GuardAndPatternTests
    {
        [Fact]
        public void GuardsReturnValidInput()
        {
            Assert.Equal(FindType.Regex, ArgumentGuard.DefinedEnum("mode", FindType.Regex));
            var items = new object[3];
            Assert.Same(items, ArgumentGuard.ArrayLength("items", items, 2));
            // Three items pass both for 2 and for exactly 3.
            Assert.Same(items, ArgumentGuard.ArrayLength("items", items, 3));
            Assert.Equal(1, ArgumentGuard.InRange("n", 1, 1, 10));
            // Both bounds are inclusive: 1 and 10 pass for the range 1 to 10.
            Assert.Equal(10, ArgumentGuard.InRange("n", 10, 1, 10));
        }

        [Fact]
        public void PatternRegexMatchesWholeWords()
        {
            var wholeWord = PatternHelper.BuildRegex("ab*", FindType.Pattern, RegexOptions.IgnoreCase, isMatchingWholeWord: true);
            // Comparing the ToString of each regex checks the generated pattern text: the wildcard
            // whole-word build must equal both BuildPatternRegex and BuildComparisonRegex.
            Assert.Equal(wholeWord.ToString(), PatternHelper.BuildPatternRegex("ab*", RegexOptions.IgnoreCase).ToString());
            Assert.Equal(wholeWord.ToString(), PatternHelper.BuildComparisonRegex("ab*").ToString());
        }

        [Fact]
        public void PlainTextIsEscapedAndRegexTextIsNot()
        {
            // Plain text is escaped, so the dot matches only a literal dot; in Regex mode it
            // matches any character.
            var plain = PatternHelper.BuildRegex("a.b", FindType.Plain, RegexOptions.None);
            Assert.Matches(plain, "a.b");
            Assert.DoesNotMatch(plain, "axb");
            Assert.Matches(PatternHelper.BuildRegex("a.b", FindType.Regex, RegexOptions.None), "axb");
            // In Regex mode the replacement expands $1 to the captured word.
            Assert.Equal("me at home", new Regex(@"(\w+)@").ReplaceWithMode("me@home", FindType.Regex, "$1 at "));
        }

        [Fact]
        public void FilterRuleTextEndsWithItsPattern()
        {
            // Include and exclude rules both end with the pattern text; only that ending is fixed.
            Assert.EndsWith("abc", new FilterRule { Include = true, Pattern = new Regex("abc") }.ToString());
            Assert.EndsWith("abc", new FilterRule { Include = false, Pattern = new Regex("abc") }.ToString());
        }

        [Fact]
        public void FilterListLetsTheLastMatchingRuleDecide()
        {
            // The last rule that matches decides, so the include rule can override the .tmp
            // exclusion.
            var filters = new FilterList
            {
                new FilterRule { Include = false, Pattern = new Regex(@"\.tmp$") },
                new FilterRule { Include = true, Pattern = new Regex("^keep"), NormalizeInput = true },
            };
            Assert.True(filters.IsIncluded(Path.Combine("data", "report.txt")));
            Assert.False(filters.IsIncluded(Path.Combine("data", "report.tmp")));
            // keep.tmp matches both rules and the later include wins; with NormalizeInput the
            // anchored ^keep matches here even though the path starts with "data".
            Assert.True(filters.IsIncluded(Path.Combine("data", "keep.tmp")));
            // Only the folder is named keep, so the include rule does not match and the exclusion
            // stands.
            Assert.False(filters.IsIncluded(Path.Combine("keep", "report.tmp")));

            var includeOnly = new FilterList { new FilterRule { Include = true, Pattern = new Regex("txt") } };
            // A list holding only an include rule rejects what it does not match, while an empty
            // list lets everything through.
            Assert.False(includeOnly.IsIncluded("a.doc"));
            Assert.True(new FilterList().IsIncluded("a.doc"));
        }
    }
}

/*
 * The named-argument list is exercised here: writes by name either replace an existing entry or
 * append one, a merge matches names under the comparison it is given, reads by name stop at the
 * first match, and both sorting and the name comparer ignore case.
 */
using System;
using System.Linq;
using App.Registry;
using GalvoNex.OnlineInstaller;
using Xunit;

namespace OnlineInstaller.Tests
{
    public class ArgumentListTests
    {
        [Fact]
        public void SetValueOverwritesTheFirstMatchOrAppends()
        {
            var list = new ArgumentList();
            list.AddArgument("a", 1);
            list.AddArgument("a", 2);
            // Only the first of the two "a" entries is replaced, so the second keeps 2; "b" is
            // absent, so it is appended.
            list.SetValue("a", 3);
            list.SetValue("b", 4);
            // The indexer setter acts like SetValue: "b" is overwritten in place and "c" is
            // appended at the end.
            list["b"] = 5;
            list["c"] = 6;

            Assert.Equal(new[] { "a", "a", "b", "c" }, list.Select(x => x.Name));
            Assert.Equal(new object[] { 3, 2, 5, 6 }, list.Select(x => x.Value));
            Assert.Equal(5, list["b"]);
        }

        [Fact]
        public void MergeFromStoresTheIncomingArgumentsByName()
        {
            var list = new ArgumentList { new Argument("a", 1), new Argument("b", 2) };
            var incoming = new ArgumentList { new Argument("B", 20), new Argument("c", 3) };

            // Under OrdinalIgnoreCase, "B" matches "b" and takes its slot, while "c" has no match
            // and is appended, giving three entries.
            list.MergeFrom(incoming, StringComparison.OrdinalIgnoreCase);

            Assert.Equal(3, list.Count);
            // Assert.Same requires the incoming Argument objects themselves to be stored, not
            // copies of their values.
            Assert.Same(incoming[0], list[1]);
            Assert.Same(incoming[1], list[2]);
        }

        [Fact]
        public void TryGetValueReadsTheFirstMatchOnly()
        {
            var list = new ArgumentList { new Argument("empty", null), new Argument("n", 7), new Argument("n", 8) };

            var text = "unchanged";
            // A null value read into a string comes back empty and still counts as found.
            Assert.True(list.TryGetValue("empty", ref text));
            Assert.Equal("", text);
            // A miss returns false and leaves the ref variable as it was, here the empty text from
            // the read above.
            Assert.False(list.TryGetValue("missing", ref text));
            Assert.Equal("", text);

            object value = null;
            Assert.True(list.TryGetValue("n", ref value));
            Assert.Equal(7, value);
        }

        [Fact]
        public void SortByNameAndTheNameComparer()
        {
            var list = new ArgumentList { new Argument("b", 1), new Argument("C", 2), new Argument("a", 3) };
            // The order a, b, C shows case is ignored; ordinal order would put "C" first.
            list.SortByName();
            Assert.Equal(new[] { "a", "b", "C" }, list.Select(x => x.Name));

            var comparer = new ArgumentNameComparer();
            Assert.Equal(0, comparer.Compare(new Argument("name", 1), new Argument("NAME", 2)));
            Assert.True(comparer.Compare(new Argument("a", 1), new Argument("B", 2)) < 0);
        }
    }
}

/*
 * A list of strings with helpers to build, compare and combine it. Many additions and removals go
 * through AddFormatted or RemoveFormatted, which turn each item into text with
 * StringExtensions.SafeFormat and an item format. The text and file helpers split input into lines
 * and clean them before adding. AddUnique, RetainMatching and the - operator compare entries as
 * formatted strings. Copy, Clone and both operators start from the implicit string[] conversion,
 * and equality, hashing and ToString are delegated to EnumerableExtensions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using App.Registry;
using Literals;

namespace GalvoNex.OnlineInstaller;

#nullable enable

[Serializable]
#pragma warning disable CA1710 // Identifiers should have correct suffix
public class StringList : List<string>, ICloneable
#pragma warning restore CA1710 // Identifiers should have correct suffix
{
	/// <exception cref="OutOfMemoryException"></exception>
	public static StringList operator +(StringList lhs, StringList rhs)
	{
		// The cast selects the params constructor, so a null lhs gives an empty list. rhs entries
		// are appended after lhs, with duplicates kept.
		var result = new StringList((string[])lhs);
		result.AddFormatted(rhs, StringResources.Resource318());
		return result;
	}

	/// <exception cref="OutOfMemoryException"></exception>
	public static StringList operator -(StringList lhs, StringList rhs)
	{
		// RemoveEach drops only the first match for each rhs entry, so {"a","a","b"} - {"a"} gives
		// {"a","b"}.
		var result = new StringList((string[])lhs);
		result.RemoveFormatted(rhs, StringResources.Resource318());
		return result;
	}

	public static implicit operator string[](StringList stringList)
	{
		if (stringList == null) return null!;
		// A new array is built on each conversion, so changing it does not touch the list.
		var stringArray = new string[stringList.Count];
		var i = 0;
		foreach (var item in stringList) stringArray[i++] = item;
		return stringArray;
	}

	public StringList()
	{ }

	public StringList(int capacity)
		: base(capacity)
	{ }

	public StringList(IEnumerable? items, string itemFormat = "{0}")
	{ AddFormatted(items, itemFormat); }

	public StringList(params string?[] stringArray)
	{
		// Reserves 100 slots beyond the given count, or 100 when the array is null.
		Capacity = (stringArray == null) ? 100 : (stringArray.Length + 100);
		AddFormatted(stringArray, StringResources.Resource318());
	}

	public StringList(IEnumerable<string>? stringEnumerable)
	{ AddFormatted(stringEnumerable, StringResources.Resource318()); }

	public StringList(string str, string separator, StringSplitOptions options)
	{ AddSplit(str, separator, options); }

	/// <summary>This should be used when adding Enums and other non-String objects.</summary>
	/// <exception cref="OutOfMemoryException"></exception>
	public void AddFormatted(IEnumerable? items, string itemFormat = "{0}")
	{
		// Each item is passed as the only argument to SafeFormat, so enums and other values become
		// text, and a format error is written into the text instead of thrown.
		if (items != null) foreach (var item in items) Add(StringExtensions.SafeFormat(itemFormat, item));
	}

	/// <summary>The access must be conditioned before, if needed... Usually must be explicitly trimmed.</summary>
	/// <exception cref="OutOfMemoryException"></exception>
	public void AddSplit(string str, string separator, StringSplitOptions options)
	{ AddFormatted(str.Split(new[] { separator }, options), StringResources.Resource318()); }

	/// <summary>Items can be separated by the comma. They'll be trimmed, and the empty items won't be added.</summary>
	/// <exception cref="OutOfMemoryException"></exception>
	public void AddCommaSeparated(string commaString)
	{
		foreach (var str in commaString.Split(',')) if (str.HasText()) Add(str.Trim());
	}

	/// <exception cref="OutOfMemoryException"></exception>
	public void AddTextLines(string? text,
		bool trimEnd = true, bool trimStart = false, bool removeEmpty = true, bool removeBlank = false)
	{
		var beforeState = Count;
		// A null text becomes Resource15 through TrimSuffix. One trailing Resource127 is trimmed
		// before splitting, so a final line break adds no extra empty entry.
		AddSplit(text.TrimSuffix(StringResources.Resource127()), StringResources.Resource127(), StringSplitOptions.None);
		// Only entries from beforeState on, the ones this call added, are filtered or trimmed.
		// Blank removal walks backwards so that RemoveAt does not shift unvisited indexes.
		if (removeBlank) for (var i = Count - 1; i >= beforeState; i--) if (this[i].IsBlank()) RemoveAt(i);
		for (var i = beforeState; i < Count; i++)
		{
			// One trailing Resource319 is trimmed from each new line before the optional
			// whitespace trims.
			var str = this[i].TrimSuffix(StringResources.Resource319());
			if (trimEnd) str = str.TrimEnd();
			if (trimStart) str = str.TrimStart();
			this[i] = str;
		}
		// Without removeBlank, only blank lines at the end of the new range are removed; blank
		// lines in between stay.
		if (removeEmpty)
			while (Count > beforeState && this[Count - 1].IsBlank())
				RemoveAt(Count - 1);
	}

	/// <exception cref="OutOfMemoryException"></exception>
	public static StringList FromText(string? text,
		bool trimEnd = true, bool trimStart = false, bool removeEmpty = true, bool removeBlank = false)
	{
		var result = new StringList();
		if (text != null) result.AddTextLines(text, trimEnd, trimStart, removeEmpty, removeBlank);
		return result;
	}

	/// <exception cref="OutOfMemoryException"></exception>
	public static StringList SplitDropLastTwo(string nullSeparatedText)
	{
		// The text must split into at least two parts, or the second RemoveAt throws. Example:
		// "a\0b\0\0" splits into "a", "b", "", "" and returns "a", "b".
		var result = new StringList(nullSeparatedText.Split('\0'));
		result.RemoveAt(result.Count - 1);
		result.RemoveAt(result.Count - 1);
		return result;
	}

	/// <exception cref="OutOfMemoryException"></exception>
	public static StringList FromFile(string fileName, Encoding? encoding = null,
		bool trimEnd = true, bool trimStart = false, bool removeEmpty = true, bool removeBlank = false)
	{
		// The encoding is detected from the file only when none is given.
		var use = encoding ?? FileHelper.DetectEncoding(fileName);
		return FromText(FileHelper.ReadAllText(fileName, use),
			trimEnd, trimStart, removeEmpty, removeBlank);
	}

	/// <exception cref="OutOfMemoryException"></exception>
	public void AddEachFormatted(IEnumerable items, string itemFormat = "{0}")
	{
		// Each value is checked against the growing list, so repeats within items are added once.
		foreach (var item in items) AddUnique(StringExtensions.SafeFormat(itemFormat, item));
	}

	/// <exception cref="OutOfMemoryException"></exception>
	public void AddUnique(params string[] strings)
	{
		// ContainsValue defaults to a current-culture comparison, and each check scans the whole
		// list.
		foreach (var testString in strings)
		if (!ContainsValue(testString)) Add(testString);
	}

	/// <exception cref="OutOfMemoryException"></exception>
	public void AddUniqueWith(StringComparison comparison, params string[] strings)
	{
		foreach (var testString in strings)
		if (!ContainsValue(testString, comparison)) Add(testString);
	}

	/// <exception cref="OutOfMemoryException"></exception>
	public void RetainMatching(IEnumerable items, string itemFormat = "{0}")
	{
		// i moves on only when the entry stays, since RemoveAt shifts the next entry into i. items
		// is enumerated and formatted again for every entry, so it must be re-enumerable.
		for (var i = 0; i < Count;)
		{
			var listString = this[i];
			var containedInList = false;
			foreach (var item in items)
			if (StringExtensions.SafeFormat(itemFormat, item) == listString)
			{
				containedInList = true;
				break;
			}
			if (!containedInList) RemoveAt(i);
			else i++;
		}
	}

	/// <exception cref="OutOfMemoryException"></exception>
	public void RemoveEach(params string[] strings)
	{
		// List.Remove drops only the first equal entry for each string.
		foreach (var testString in strings) Remove(testString);
	}

	/// <exception cref="OutOfMemoryException"></exception>
	public void RemoveFormatted(IEnumerable items, string itemFormat = "{0}")
	{
		foreach (var item in items) this.RemoveEach(StringExtensions.SafeFormat(itemFormat, item));
	}

	public bool ContainsValue(string? testString, StringComparison comparison = StringComparison.CurrentCulture)
	{
		for (var i = 0; i < Count; i++)
		if (string.Equals(testString, this[i], comparison)) return true;
		return false;
	}

	public int MaxLength()
	{
		var maxLength = 0;
		// An empty list gives 0.
		foreach (var item in this) maxLength = Math.Max(maxLength, item.Length);
		return maxLength;
	}

	/// <exception cref="OutOfMemoryException"></exception>
	public void SortWith(StringComparison comparison = StringComparison.InvariantCulture)
	{ Sort((string x, string y) => string.Compare(x, y, comparison)); }

	/// <exception cref="OutOfMemoryException"></exception>
	public StringList Copy()
	{ return new StringList((string[])this); }

	public static bool AreEqual(StringList? lhs, StringList? rhs)
	{
		// Two nulls are equal and one null never equals a list; otherwise Equals compares the
		// entries as sequences.
		if (lhs is null) return rhs is null;
		if (rhs is null) return lhs is null;
		return lhs.Equals(rhs);
	}

	public override bool Equals(object? obj)
	{ return EnumerableExtensions.SequenceEquals(this, obj); }

	/// <summary>
	/// The hash is derived from the entries, in step with the entry-based Equals.
	/// </summary>
	public override int GetHashCode()
	{ return EnumerableExtensions.GetSequenceHash(this); }

	public override string ToString()
	{
		return EnumerableExtensions.JoinFormatted(this, StringResources.Resource135(), StringResources.Resource136(),
			StringResources.Resource137(), StringResources.Resource318(), false, null);
	}

	public virtual object Clone()
	{ return new StringList((string[])this); }
}

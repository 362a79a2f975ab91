/*
 * String extension methods used across the app for validation, quoting and escaping, tolerant
 * formatting, slicing, casing, indentation and whitespace cleanup, plus translated message
 * headings. Many helpers return StringResources.Resource15 instead of throwing on null input.
 * Several build on one another: Unquote uses TrimPrefix and TrimSuffix, SafeFormat falls back on
 * TakeLeft and SkipFirst, and Reindent combines ExpandTabs and MeasureIndent. ContainsWord and
 * IsQuoteAt rely on CharAt returning '\0' outside the text. The heading fields are shared static
 * state, filled by LoadMessages from the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GalvoNex.OnlineInstaller;
using Literals;

namespace App.Registry;

#nullable enable

public static class StringExtensions
{
	public const string ErrorPrefix = "*** Error: ";
	/// <summary>
	/// Null until LoadMessages runs from the static constructor; each heading holds the translated
	/// text of one StringResources entry.
	/// </summary>
	public static string? ErrorHeading;
	public const string WarningPrefix = "*** Warning: ";
	public static string? WarningHeading;
	public const string AdminRightsNeeded = "Admin rights are needed";
	public static string? InfoHeading;
	public static string? SuccessHeading;
	public static string? FailureHeading;
	public static string? CancelHeading;
	public static string? SkipHeading;
	public static string? DoneHeading;

	static StringExtensions()
	{
		LoadMessages();
	}

	/// <summary>
	/// Public, so the headings can be read again through Translator.TranslateText after
	/// construction; each call overwrites all eight heading fields.
	/// </summary>
	public static void LoadMessages()
	{
		ErrorHeading = Translator.TranslateText(StringResources.Resource321());
		WarningHeading = Translator.TranslateText(StringResources.Resource322());
		InfoHeading = Translator.TranslateText(StringResources.Resource323());
		SuccessHeading = Translator.TranslateText(StringResources.Resource324());
		FailureHeading = Translator.TranslateText(StringResources.Resource325());
		CancelHeading = Translator.TranslateText(StringResources.Resource326());
		SkipHeading = Translator.TranslateText(StringResources.Resource327());
		DoneHeading = Translator.TranslateText(StringResources.Resource328());
	}

	public static bool IsAllDigits(this string text)
	{
		// char.IsDigit accepts any Unicode decimal digit, not just '0' to '9'; null or empty text
		// gives false.
		if (text == null || text.Length == 0) return false;
		foreach (var ch in text)
			if (!char.IsDigit(ch)) return false;
		return true;
	}

	public static bool IsAlphanumericOrSpace(this string text)
	{
		// Blank text, including text of only spaces, gives false even though spaces are otherwise
		// allowed.
		if (IsBlank(text)) return false;
		var valid = true;
		foreach (var ch in text)
		{
			// ASCII ranges only, so accented letters or non-ASCII digits fail; the loop stops at
			// the first failing char.
			valid = ch >= '0' && ch <= '9' || ch >= 'A' && ch <= 'Z' || ch >= 'a' && ch <= 'z' || ch == ' ';
			if (!valid) break;
		}
		return valid;
	}

	public static bool IsAsciiLetters(this string text)
	{
		// Only null is rejected; empty text passes the loop and returns true.
		if (text == null) return false;
		foreach (var ch in text)
			if ((ch < 'A' || ch > 'Z') && (ch < 'a' || ch > 'z')) return false;
		return true;
	}

	public static bool IsHexDigits(this string text)
	{
		// Empty text returns true.
		if (text == null) return false;
		foreach (var ch in text)
			if (!CharExtensions.IsHexDigit(ch)) return false;
		return true;
	}

	public static bool IsIdentifier(this string text)
	{
		if (IsBlank(text)) return false;
		// char.IsLetter accepts any Unicode letter for the first char; digits may appear only from
		// index 1 on.
		if (!char.IsLetter(text[0]) && text[0] != '_') return false;
		for (var i = 1; i < text.Length; i++)
			if (!CharExtensions.IsLetterDigitOrUnderscore(text[i])) return false;
		return true;
	}

	public static bool IsQualifiedName(this string text)
	{
		if (IsBlank(text)) return false;
		// An empty segment, as in "a..b" or "a.", is blank and so fails IsIdentifier.
		var parts = text.Split('.');
		foreach (var part in parts)
			if (!IsIdentifier(part)) return false;
		return true;
	}

	public static string NormalizeNewlines(this string text)
	{
		// After the resource replacement, each '\r' that remains becomes '\n'.
		return ValueFormatter.Format(text)
			.Replace(StringResources.Resource329(), StringResources.Resource127())
			.Replace('\r', '\n');
	}

	public static bool IsBlank(this string text)
	{
		return string.IsNullOrWhiteSpace(text);
	}

	public static bool HasText(this string text)
	{
		return !string.IsNullOrWhiteSpace(text);
	}

	public static string ToEscapedLiteral(this string text)
	{
		// Null gives Resource223 rather than an escaped, wrapped value.
		if (text == null) return StringResources.Resource223();
		// The result is opened and closed with Resource221; each listed special character becomes
		// its own resource string, and all other characters are copied as they are.
		var builder = new StringBuilder(StringResources.Resource221());
		foreach (var ch in text)
		{
			switch (ch)
			{
				case '"': builder.Append(StringResources.Resource330()); break;
				case '\\': builder.Append(StringResources.Resource183()); break;
				case '\n': builder.Append(StringResources.Resource129()); break;
				case '\r': builder.Append(StringResources.Resource131()); break;
				case '\t': builder.Append(StringResources.Resource331()); break;
				case '\0': builder.Append(StringResources.Resource332()); break;
				case '\a': builder.Append(StringResources.Resource333()); break;
				case '\b': builder.Append(StringResources.Resource234()); break;
				case '\f': builder.Append(StringResources.Resource334()); break;
				case '\v': builder.Append(StringResources.Resource335()); break;
				default: builder.Append(ch); break;
			}
		}
		builder.Append(StringResources.Resource221());
		return builder.ToString();
	}

	public static string ToQuoted(this string text)
	{
		if (text == null) return StringResources.Resource15();
		// Each Resource221 inside the text becomes Resource223 before the text is wrapped in
		// Resource221; Unquote reverses both steps.
		return StringResources.Resource221()
			+ text.Replace(StringResources.Resource221(), StringResources.Resource223())
			+ StringResources.Resource221();
	}

	public static string Unquote(this string text)
	{
		if (text == null) return StringResources.Resource15();
		// Text not starting with Resource221 comes back unchanged. Otherwise one leading and, if
		// present, one trailing Resource221 are removed, and the inner replacement is undone.
		if (text.StartsWith(StringResources.Resource221()))
		{
			var inner = TrimSuffix(TrimPrefix(text, StringResources.Resource221()), StringResources.Resource221());
			return inner.Replace(StringResources.Resource223(), StringResources.Resource221());
		}
		return text;
	}

	public static string ToAltQuoted(this string text)
	{
		if (text == null) return StringResources.Resource336();
		// Same scheme as ToQuoted, with Resource337 as the wrapper and Resource338 for inner
		// occurrences; null gives Resource336.
		return StringResources.Resource337()
			+ text.Replace(StringResources.Resource337(), StringResources.Resource338())
			+ StringResources.Resource337();
	}

	/// <summary>
	/// format must not be null, because its Length is read before the try block.
	/// </summary>
	public static string SafeFormat(this string format, params object[] args)
	{
		var index = 0;
		// Pre-scan: a '{' that does not start a recognised item becomes Resource339, and a lone
		// '}' becomes Resource340; after formatting these map to Resource135 and Resource137.
		// Example: in "{name} {0}", the '{' before 'n' and the '}' after "name" are replaced,
		// while "{0}" is kept as an item.
		while (index < format.Length)
		{
			if (format[index] == '{')
			{
				// Reads an index of digits, then skips any alignment or format part after ',' or
				// ':' up to the next '}'.
				var end = index + 1;
				while (end < format.Length && char.IsDigit(format[end])) end++;
				if (end < format.Length && (format[end] == ':' || format[end] == ','))
					while (end < format.Length && format[end] != '}') end++;
				// A closing '}' was found, so the whole item is skipped and left for
				// string.Format.
				if (end < format.Length && format[end] == '}')
				{
					index = end + 1;
				}
				else
				{
					format = format.Substring(0, index) + StringResources.Resource339() + format.Substring(index + 1);
					index += 8;
				}
			}
			else if (format[index] == '}')
			{
				format = format.Substring(0, index) + StringResources.Resource340() + format.Substring(index + 1);
				index += 8;
			}
			else
			{
				index++;
			}
		}

		string result;
		try
		{
			// Formatting can still throw, for example when an item index is beyond args, or for
			// "{}", which the scan keeps.
			result = string.Format(CultureInfo.CurrentCulture, format, args);
		}
		catch (Exception ex)
		{
			// On failure the text is kept. The exception message and the joined args are inserted
			// before the format's trailing line breaks, which follow them.
			var argumentText = EnumerableExtensions.Join(args, StringResources.Resource136(), StringResources.Resource318(), false, null);
			var end = format.Length;
			while (end > 0 && CharExtensions.IsAnyOf(format[end - 1], new[] { '\r', '\n' })) end--;
			result = TakeLeft(format, end) + StringResources.Resource341()
				+ Translator.TranslateText(StringResources.Resource342()) + ex.Message
				+ StringResources.Resource343() + argumentText + StringResources.Resource344()
				+ SkipFirst(format, end);
		}
		return result
			.Replace(StringResources.Resource339(), StringResources.Resource135())
			.Replace(StringResources.Resource340(), StringResources.Resource137());
	}

	public static string TakeLeft(this string text, int length)
	{
		if (text == null) return StringResources.Resource15();
		// A length at or past the end returns the whole text; a negative length makes Substring
		// throw.
		if (length >= text.Length) return text;
		return text.Substring(0, length);
	}

	public static string Slice(this string text, int start, int length)
	{
		if (text == null) return StringResources.Resource15();
		var from = IntExtensions.Clamp(start, 0, text.Length);
		var to = IntExtensions.Clamp(start + length, 0, text.Length);
		// Math.Max turns a span where to falls before from into an empty result instead of a
		// Substring exception.
		return text.Substring(from, Math.Max(to - from, 0));
	}

	public static string TakeRight(this string text, int length)
	{
		if (text == null) return StringResources.Resource15();
		// A negative length pushes Substring's start past the end and throws.
		if (text.Length <= length) return text;
		return text.Substring(text.Length - length);
	}

	public static string SkipFirst(this string text, int count)
	{
		if (text == null) return StringResources.Resource15();
		// Skipping the whole text or more returns Resource15; a negative count throws in
		// Substring.
		if (count >= text.Length) return StringResources.Resource15();
		return text.Substring(count);
	}

	public static string Ellipsize(this string text, int maxLength)
	{
		if (text == null || maxLength < 1) return StringResources.Resource15();
		if (text.Length <= maxLength) return text;
		// Example: a 20-character text with maxLength 10 keeps the first 5 and last 4 characters,
		// one fewer than maxLength, with Resource345 between them.
		var half = maxLength / 2;
		return TakeLeft(text, half) + StringResources.Resource345() + TakeRight(text, maxLength - half - 1);
	}

	public static string JoinNonBlank(this string separator, params object[] objects)
	{
		var builder = new StringBuilder();
		foreach (var item in objects)
		{
			var value = Convert.ToString(item);
			// Convert.ToString turns null into an empty string, so null, empty and whitespace
			// values are dropped and no separator is doubled. Example: ", ".JoinNonBlank("a",
			// null, " ", 3) gives "a, 3".
			if (!HasText(value)) continue;
			if (builder.Length > 0) builder.Append(separator);
			builder.Append(value);
		}
		return builder.ToString();
	}

	public static string Prefix(this string text, string prefix)
	{
		// Blank text, including null, is returned as it is, with no prefix.
		return HasText(text) ? prefix + text : text;
	}

	public static string[] SplitOn(this string text, string separator, StringSplitOptions options = StringSplitOptions.None)
	{
		// Null gives an empty array rather than throwing.
		if (text == null) return new string[0];
		return text.Split(new[] { separator }, options);
	}

	public static string TrimPrefix(this string text, string prefix, StringComparison comparison = StringComparison.CurrentCulture)
	{
		if (text == null) return StringResources.Resource15();
		// Removes at most one occurrence; the default comparison is culture-sensitive.
		return text.StartsWith(prefix, comparison) ? text.Remove(0, prefix.Length) : text;
	}

	public static string TrimSuffix(this string text, string suffix, StringComparison comparison = StringComparison.CurrentCulture)
	{
		if (text == null) return StringResources.Resource15();
		return text.EndsWith(suffix, comparison) ? text.Substring(0, text.Length - suffix.Length) : text;
	}

	public static char CharAt(this string text, int index)
	{
		if (text != null && index >= 0 && index < text.Length) return text[index];
		// Returning '\0' for null or out-of-range indexes lets callers probe before index 0 or
		// past the end, as ContainsWord and IsQuoteAt do.
		return '\0';
	}

	public static bool ContainsText(this string text, string value, StringComparison comparison)
	{
		return text != null && text.IndexOf(value, comparison) != -1;
	}

	public static bool ContainsChar(this string text, char ch)
	{
		return text != null && text.Contains(ch.ToString());
	}

	public static bool EqualsAny(this string text, StringComparison comparison, params string[] matches)
	{
		foreach (var match in matches)
			if (string.Equals(text, match, comparison)) return true;
		return false;
	}

	public static bool EqualsAnyCulture(this string text, params string[] matches)
	{
		return EqualsAny(text, StringComparison.CurrentCulture, matches);
	}

	public static string Reindent(this string text, int tabWidth, int indent, int indentSize = 2, char padChar = ' ')
	{
		// Lines are split on '\n' after tabs are expanded with tabWidth. Indents are then measured
		// with a fixed tab size of 4, which only affects tabs that ExpandTabs leaves in place,
		// when tabWidth is -1.
		var lines = ExpandTabs(text, tabWidth).Split('\n');
		var minIndent = int.MaxValue;
		foreach (var line in lines)
		{
			var width = MeasureIndent(line, out var isBlank, 4);
			if (!isBlank && width < minIndent) minIndent = width;
		}
		// Every line is blank, so the original text is returned without tab expansion.
		if (minIndent == int.MaxValue) return text;

		for (var i = 0; i < lines.Length; i++)
		{
			var width = MeasureIndent(lines[i], out var isBlank, 4);
			if (isBlank)
			{
				// Blank lines become null entries before joining.
				lines[i] = null!;
				continue;
			}
			// Relative indent is kept but shifted to start at indent columns, then written as one
			// tab per indentSize columns plus the remainder in padChar. Example: indent 0,
			// indentSize 2, minIndent 2 and a line indented 7 give 5 columns: two tabs and one pad
			// character.
			var columns = indent + (width - minIndent);
			var lead = new string('\t', columns / indentSize) + new string(padChar, columns % indentSize);
			lines[i] = lead + lines[i].TrimStart('\t', ' ');
		}
		return EnumerableExtensions.Join(lines, StringResources.Resource127(), StringResources.Resource318(), false, null);
	}

	public static string JoinSentences(this string text, string separator = ". ")
	{
		if (text == null) return StringResources.Resource15();
		// Resource319 is stripped and the text split on Resource127, dropping empty pieces. Fewer
		// than two pieces leaves nothing to join, so the original text is returned with one
		// trailing Resource127, then one trailing Resource319, trimmed.
		var lines = SplitOn(text.Replace(StringResources.Resource319(), StringResources.Resource15()),
			StringResources.Resource127(), StringSplitOptions.RemoveEmptyEntries);
		if (lines.Length < 2)
			return TrimSuffix(TrimSuffix(text, StringResources.Resource127()), StringResources.Resource319());

		var trimmedSeparator = separator.Trim();
		var builder = new StringBuilder();
		foreach (var line in lines)
		{
			if (!HasText(line)) continue;
			var part = line.Replace(StringResources.Resource319(), StringResources.Resource15());
			if (builder.Length == 0)
			{
				// The first kept line keeps its leading whitespace and loses only trailing
				// whitespace.
				var end = part.Length;
				while (end > 0 && CharExtensions.IsWhiteSpace(part[end - 1], true)) end--;
				if (end > 0) builder.Append(part.Substring(0, end));
				continue;
			}

			// When the text so far already ends with Resource9 or with the trimmed separator, only
			// the part of the separator after its trimmed length is added. Example with the
			// default ". ": after "Done." the next line gets " " instead of ". ", giving "Done.
			// Next" rather than "Done.. Next".
			if (StringBuilderExtensions.EndsWithText(builder, StringResources.Resource9(), StringComparison.CurrentCulture)
				|| StringBuilderExtensions.EndsWithText(builder, trimmedSeparator, StringComparison.CurrentCulture))
				builder.Append(SkipFirst(separator, trimmedSeparator.Length));
			else
				builder.Append(separator);

			// Later lines are trimmed on both sides, with true passed as the second argument to
			// CharExtensions.IsWhiteSpace.
			var start = 0;
			while (start < part.Length && CharExtensions.IsWhiteSpace(part[start], true)) start++;
			var stop = part.Length;
			while (stop > start && CharExtensions.IsWhiteSpace(part[stop - 1], true)) stop--;
			if (stop > start) builder.Append(part.Substring(start, stop - start));
		}
		return builder.ToString();
	}

	public static string? NullIfBlank(this string text)
	{
		return string.IsNullOrWhiteSpace(text) ? null : text;
	}

	public static string ExpandTabs(this string text, int tabSize = 2)
	{
		if (text == null) return StringResources.Resource15();
		// -1 returns the text untouched. A size of 0, or any other negative size, drops tabs
		// entirely, since no spaces are added for them.
		if (tabSize == -1) return text;
		var builder = new StringBuilder();
		var column = 0;
		foreach (var ch in text)
		{
			switch (ch)
			{
				case '\t':
					if (tabSize > 0)
					{
						// Moves to the next multiple of tabSize. Example: tabSize 4 at column 6
						// gives next 8, so two spaces are added.
						var next = tabSize * (column / tabSize + 1);
						builder.Append(' ', next - column);
						column = next;
					}
					break;
				case '\n':
				// Column counting restarts after either line-break character.
				case '\r':
					builder.Append(ch);
					column = 0;
					break;
				default:
					builder.Append(ch);
					column++;
					break;
			}
		}
		return builder.ToString();
	}

	public static bool HasBraceTokens(this string text)
	{
		foreach (var start in FindAll(text, '{', 0))
		{
			var end = text.IndexOf('}', start);
			// Counts a token only when the first '}' after the '{' follows at least one character,
			// the char after '{' is a letter, and the span is at most 200. Example: "{name}"
			// matches; "{0}" and "{}" do not. Null text yields no '{' and gives false.
			if (end != -1 && end > start + 1 && char.IsLetter(text[start + 1]) && end - start <= 200) return true;
		}
		return false;
	}

	public static string ApplyArguments(this string text, params Argument[] arguments)
	{
		var builder = new StringBuilder(text);
		StringBuilderExtensions.ReplaceTemplateArguments(builder, arguments);
		return builder.ToString();
	}

	public static string CapitalizeFirst(this string text)
	{
		if (text == null) return StringResources.Resource15();
		switch (text.Length)
		{
			case 0: return text;
			// Both branches use the current culture; a one-character text goes through
			// string.ToUpper, while longer text changes only its first char.
			case 1: return text.ToUpper();
			default: return char.ToUpper(text[0]).ToString() + text.Substring(1);
		}
	}

	public static string CapitalizeFirstInvariant(this string text)
	{
		if (text == null) return StringResources.Resource15();
		switch (text.Length)
		{
			case 0: return text;
			case 1: return text.ToUpperInvariant();
			default: return char.ToUpperInvariant(text[0]).ToString() + text.Substring(1);
		}
	}

	public static string LowerFirst(this string text)
	{
		if (text == null) return StringResources.Resource15();
		switch (text.Length)
		{
			case 0: return text;
			case 1: return text.ToLower();
			default: return char.ToLower(text[0]).ToString() + text.Substring(1);
		}
	}

	public static string LowerFirstInvariant(this string text)
	{
		if (text == null) return StringResources.Resource15();
		switch (text.Length)
		{
			case 0: return text;
			case 1: return text.ToLowerInvariant();
			default: return char.ToLowerInvariant(text[0]).ToString() + text.Substring(1);
		}
	}

	public static string ToCapitalized(this string text)
	{
		// Blank text, including null, is returned unchanged; otherwise everything is lowered
		// before the first char is raised, so "hELLO" becomes "Hello".
		return IsBlank(text) ? text : CapitalizeFirst(text.ToLower());
	}

	public static int[] FindAll(this string text, char ch, int startIndex = 0)
	{
		if (text == null) return new int[0];
		var positions = new List<int>();
		// startIndex must not be negative, or text[i] throws.
		for (var i = startIndex; i < text.Length; i++)
			if (text[i] == ch) positions.Add(i);
		return positions.ToArray();
	}

	public static int IndexOrLength(this string text, string value, int startIndex = 0)
	{
		var index = text.IndexOf(value, startIndex);
		// A miss returns text.Length, so the result can serve as an exclusive end; IndexOf(string,
		// int) compares with the current culture.
		return index == -1 ? text.Length : index;
	}

	public static int LineCount(this string text)
	{
		if (string.IsNullOrEmpty(text)) return 0;
		var count = 1;
		foreach (var ch in text)
			if (ch == '\n') count++;
		return count;
	}

	public static bool IsQuoteAt(this string text, int index)
	{
		// The short-circuit runs text[index - 1] only after CharAt has found a quote, which proves
		// the index is inside the text. The second quote of a doubled pair gives false.
		return CharAt(text, index) == '"' && (index == 0 || text[index - 1] != '"');
	}

	public static string SplitCamelCase(this string text)
	{
		if (IsBlank(text)) return text;
		var builder = new StringBuilder();
		var previous = CharCategory.Other;
		for (var i = 0; i < text.Length; i++)
		{
			var ch = text[i];
			// Underscores become spaces and so act as word breaks.
			if (ch == '_') ch = ' ';
			var current = GetCategory(ch);
			// A new word starts on any change of category except upper to lower, so
			// "parseHTTPResponse" becomes "Parse HTTPResponse" and "item2Count" becomes "Item 2
			// Count".
			var startsWord = i == 0 || ch == ' '
				|| current != previous && (previous != CharCategory.Upper || current != CharCategory.Lower);
			if (startsWord)
			{
				// A space is inserted only between two categories that are not Other. A character
				// of category Other starts a capitalised word with no space, so "foo-bar" becomes
				// "Foo-Bar".
				if (ch != ' ' && builder.Length > 0 && builder[builder.Length - 1] != ' '
					&& current != CharCategory.Other && previous != CharCategory.Other)
					builder.Append(' ');
				builder.Append(char.ToUpperInvariant(ch));
			}
			else
			{
				builder.Append(ch);
			}
			previous = current;
		}
		return builder.ToString().Trim()
			.Replace(StringResources.Resource346(), StringResources.Resource347())
			.Replace(StringResources.Resource348(), StringResources.Resource101())
			.Replace(StringResources.Resource349(), StringResources.Resource350())
			.Replace(StringResources.Resource351(), StringResources.Resource352())
			.Replace(StringResources.Resource353(), StringResources.Resource354())
			.Replace(StringResources.Resource355(), StringResources.Resource356());
	}

	private static CharCategory GetCategory(char ch)
	{
		if (char.IsLower(ch)) return CharCategory.Lower;
		if (char.IsUpper(ch)) return CharCategory.Upper;
		if (char.IsDigit(ch)) return CharCategory.Digit;
		return CharCategory.Other;
	}

	public static int MeasureIndent(string line, out bool isBlank, int tabSize = 4)
	{
		var width = 0;
		isBlank = true;
		// line must not be null. '\r' adds no width, a tab advances to the next multiple of
		// tabSize, and counting stops at the first other character. Example: "\t  x" with tabSize
		// 4 gives 6. A line of only spaces, tabs and '\r' reports isBlank true.
		foreach (var ch in line)
		{
			if (ch == '\r') continue;
			if (ch == '\t')
			{
				width = tabSize * (width / tabSize + 1);
				continue;
			}
			if (ch != ' ')
			{
				isBlank = false;
				break;
			}
			width++;
		}
		return width;
	}

	public static bool ContainsWord(this string text, string word)
	{
		if (text == null) return false;
		var start = 0;
		while (start < text.Length)
		{
			// The search ignores case under the current culture. A hit counts only when neither
			// neighbour is a letter, with CharAt giving '\0' at the edges. Example: "recast" has
			// "cast" after 'e' and fails, while "re-cast" passes.
			var index = text.IndexOf(word, start, StringComparison.CurrentCultureIgnoreCase);
			if (index == -1) break;
			var before = CharAt(text, index - 1);
			var after = CharAt(text, index + word.Length);
			if (!char.IsLetter(before) && !char.IsLetter(after)) return true;
			// Math.Max keeps the loop moving forward when the word is empty.
			start = index + Math.Max(word.Length, 1);
		}
		return false;
	}

	public static string CollapseBlankLines(this string text, bool extended = true)
	{
		var builder = new StringBuilder();
		// text must not be null. Each run of whitespace other than '\n' is reduced to its first
		// character, or dropped when the character right after it is '\n'. Example: "a   b  \nc"
		// becomes "a b\nc".
		for (var i = 0; i < text.Length; i++)
		{
			var ch = text[i];
			if (!IsInlineWhiteSpace(ch, extended))
			{
				builder.Append(ch);
				continue;
			}
			var atLineEnd = true;
			// i advances through the run, so the outer loop resumes after it.
			for (; i + 1 < text.Length; i++)
			{
				var next = text[i + 1];
				atLineEnd = next == '\n';
				if (!IsInlineWhiteSpace(next, extended)) break;
			}
			if (!atLineEnd) builder.Append(ch);
		}
		return builder.ToString();
	}

	private static bool IsInlineWhiteSpace(char ch, bool extended)
	{
		// '\n' is excluded so line breaks are always kept; extended is passed on to
		// CharExtensions.IsWhiteSpace.
		return ch != '\n' && CharExtensions.IsWhiteSpace(ch, extended);
	}

	private enum CharCategory
	{
		Lower = 0,
		Upper = 1,
		Digit = 2,
		Other = 3,
	}
}

/*
 * Extension helpers for StringBuilder that check for text, search case-sensitively in either
 * direction, cut out substrings with or without bounds checks, compare prefixes and suffixes,
 * append translated text, and expand template placeholders in place. SafeSubstring sits under
 * TakeLeft, TakeRight, StartsWithText, EndsWithText and the placeholder parsing, and IndexOfFrom
 * drives both RemoveAllOccurrences and the name lookup in ReplaceTemplateArguments.
 * ReplaceTemplateArguments changes the builder it is given and returns that same instance. It
 * scans for each '{', resolves a built-in or caller-supplied argument by name, runs the value
 * through a chain of formats, and splices the result back into the builder.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using GalvoNex.OnlineInstaller;
using Literals;

namespace App.Registry
{
    public static class StringBuilderExtensions
    {
        /// <summary> Überprüft, ob dieses Objekt eine Zeichenfolge enthält. </summary>
        public static bool HasText(this StringBuilder sb)
        {
            // A null builder counts as having no text, so this never throws.
            return (sb != null) && (sb.Length > 0);
        }

        /// <summary> Überprüft, ob dieses Objekt null oder leer ist. </summary>
        public static bool IsEmpty(this StringBuilder sb)
        {
            // Exactly the negation of HasText, with null also counted as empty.
            return (sb == null) || (sb.Length == 0);
        }

        /// <summary> Ermittelt die erste Position des angegebenen String-Werts (Groß-/Kleinschreibung beachtet). </summary>
        ///
        /// <returns>Die Position oder <c>-1</c>, wenn <paramref name="string_value"/> nicht gefunden wird.</returns>
        public static int IndexOfFrom(this StringBuilder target, string string_value, int from_index = 0)
        {
            // A needle equal to the Resource15 value returns from_index at once, before the range
            // check, so even an out-of-range from_index comes back unchanged.
            if (string_value == StringResources.Resource15()) return from_index;


            // from_index may equal Length. A non-empty needle then has no room left, so the loop
            // below never runs and -1 is returned.
            if ((from_index < 0) || (from_index > target.Length))
            {
                throw new ArgumentException(StringResources.Resource269(), StringResources.Resource270());
            }


            int start_at = from_index;
            // This is the last start at which the whole needle still fits. It is negative when the
            // needle is longer than the builder, which skips the loop entirely.
            var last_possible_index_for_newvalue = target.Length - string_value.Length;

            // Tries each start in turn. For example, "abcab" searched for "ab" from 1 fails at 1
            // and 2 and returns 3.
            for (; start_at <= last_possible_index_for_newvalue; start_at++)
            {
                // Überprüfen Sie alle verbleibenden Zeichen.
                for (int value_index = 0; (value_index < string_value.Length) && (target[start_at + value_index] == string_value[value_index]);)
                {
                    value_index++;

                    // The inner loop has no increment clause. It stops at the first mismatch, and
                    // it returns only once every needle character has matched.
                    if (value_index == string_value.Length)
                        return start_at;
                }
            }


            // Der Zeichenfolgenwert ist nicht enthalten.
            return -1;
        }

        /// <summary> Ermittelt die letzte Position des angegebenen String-Werts (Groß-/Kleinschreibung beachtet). </summary>
        ///
        /// <returns>Die Position oder <c>-1</c>, wenn <paramref name="string_value"/> nicht gefunden wird.</returns>
        public static int LastIndexOfFrom(this StringBuilder target, string string_value, int from_index = -1)
        {
            // As in IndexOfFrom, a needle equal to the Resource15 value returns from_index
            // unchecked, and this includes the -1 default.
            if (string_value == StringResources.Resource15()) return from_index;


            var last_possible_index_for_newvalue = target.Length - string_value.Length;
            int start_at;

            // -1 means search from the end. Any other negative value, or one past Length, throws.
            if (from_index != -1)
            {
                if ((from_index < 0) || (from_index > target.Length))
                {
                    throw new ArgumentException(StringResources.Resource269(), StringResources.Resource270());
                }

                // The clamp keeps a match that starts at from_index from reading past the end. For
                // example, "abcab" searched for "ab" from 2 starts at min(2, 3) = 2 and finds the
                // match at 0.
                start_at = Math.Min(from_index, last_possible_index_for_newvalue);
            }
            else
            {
                // With no start given, the last place the needle fits is tried first, so "abcab"
                // searched for "ab" returns 3.
                start_at = last_possible_index_for_newvalue;
            }


            // Walks backwards and returns the first full match it meets, which is the rightmost
            // one at or before start_at.
            for (; start_at >= 0; start_at--)
            {
                // Überprüfen Sie alle verbleibenden Zeichen.
                for (int value_index = 0; (value_index < string_value.Length) && (target[start_at + value_index] == string_value[value_index]);)
                {
                    value_index++;

                    if (value_index == string_value.Length)
                        return start_at;
                }
            }


            // Der Zeichenfolgenwert ist nicht enthalten.
            return -1;
        }


        /// <summary> Überprüft, ob der Inhalt die angegebene Zeichenfolge enthält. </summary>
        public static bool ContainsText(this StringBuilder target, string string_value, StringComparison comparison = StringComparison.CurrentCulture)
        {
            // The whole builder is copied to a string on every call, and the comparison is handed
            // to the string overload.
            return StringExtensions.ContainsText(target.ToString(), string_value, comparison);
        }


        /// <summary> Gibt den Zeichenteil ab der angegebenen Position zurück. </summary>
        public static string SubstringAt(this StringBuilder target, int storage_Offset, int length)
        {
            string result;


            // Both branches give the same text; only the way it is built differs. No bounds are
            // checked, so a range past the end throws from the indexer. A length of zero or less
            // leaves the Resource15 value.
            if (length < 8)
            {
                // Verwenden Sie einfache string-Append-Operation, wenn der Erwartung ist, dass ein minimaler Textblock ist.
                result = StringResources.Resource15();

                // Reads length characters from storage_Offset onward, appending each to the
                // Resource15 starting value.
                for (int target_index = storage_Offset; target_index < (storage_Offset + length); target_index++)
                    result += target[target_index].ToString();
            }
            else
            {
                StringBuilder resultBuilder = new StringBuilder();

                for (int target_index = storage_Offset; target_index < (storage_Offset + length); target_index++)
                    resultBuilder.Append(target[target_index]);


                result = resultBuilder.ToString();
            }


            return result;
        }

        /// <summary> Entfernt jedes Vorkommen der angegebenen Zeichenfolge. </summary>
        public static void RemoveAllOccurrences(this StringBuilder sb, string string_source)
        {
            // Rescans from 0 after each removal, so occurrences formed by the joined text are
            // removed too. For example, "aabb" with "ab" becomes "ab" and then loses that as well.
            while (true)
            {
                // Each pass searches the whole builder from 0 again.
                var suffixIndex = IndexOfFrom(sb, string_source, 0);
                if (suffixIndex == -1)
                    break;


                // Only the matched span is removed, and everything after it shifts left before the
                // next scan.
                sb.Remove(suffixIndex, string_source.Length);
            }
        }

        /// <summary> Gibt den Zeichenteil zurück, ohne über die Grenzen hinaus zu lesen. </summary>
        public static string SafeSubstring(this StringBuilder sb, int subStringIndex, int subStringLength)
        {
            // A null builder gives the Resource15 value instead of throwing.
            if (sb == null)
                return StringResources.Resource15();


            // A negative start shrinks the window rather than failing. For example, index -2 with
            // length 5 becomes index 0 with length 3.
            if (subStringIndex < 0)
            {
                subStringLength += subStringIndex;
                subStringIndex = 0;
            }


            // Lengths under 8, including zero and negative ones, use string concatenation. A
            // non-positive length returns the Resource15 value without reading.
            if (subStringLength < 8)
            {
                // Verwenden Sie einfache string-Append-Operation, wenn der Erwartung ist, dass ein minimaler Textblock ist.
                string result = StringResources.Resource15();

                for (int target_index = 0; target_index < subStringLength; target_index++)
                {
                    // Stops early at the end of the builder, so "hello" from 3 for 5 gives "lo".
                    if (subStringIndex >= sb.Length)
                        break;


                    result += (sb[subStringIndex]).ToString();
                    subStringIndex++;
                }


                return result;
            }


            var sb_Ptr = new StringBuilder();

            // Copies while both characters remain in the builder and the requested count remains.
            for (; (subStringIndex < sb.Length) && (subStringLength > 0); subStringIndex++, subStringLength--)
            {
                sb_Ptr.Append(sb[subStringIndex]);
            }

            return sb_Ptr.ToString();
        }

        /// <summary>
        /// Gibt die ersten Zeichen zurück.
        /// </summary>
        public static string TakeLeft(this StringBuilder sb, int length)
        {
            // Gives at most length characters, or fewer when the builder is shorter or null.
            return SafeSubstring(sb, 0, length);
        }

        /// <summary>
        /// Gibt die letzten Zeichen zurück.
        /// </summary>
        public static string TakeRight(this StringBuilder sb, int nLength)
        {
            // Returns early for null or empty builders, because sb.Length would otherwise be read
            // on null.
            if (IsEmpty(sb))
                return StringResources.Resource15();


            // A count larger than the builder makes the start negative, and SafeSubstring then
            // clamps it. For example, "abc" with 5 gives index -2 and length 3, which yields
            // "abc".
            return SafeSubstring(sb, sb.Length - nLength, nLength);
        }


        /// <summary>
        /// Überprüft, ob der Inhalt mit der angegebenen Zeichenfolge beginnt.
        /// </summary>
        public static bool StartsWithText(this StringBuilder target, string needle, StringComparison comparison = StringComparison.CurrentCulture)
        {
            // An empty needle always matches. A null needle throws here.
            if (needle.Length == 0)
                return true;


            // Only the first needle.Length characters are compared, using the given comparison. A
            // shorter builder yields a shorter prefix that cannot match a non-empty needle under
            // ordinal rules.
            return String.Equals(TakeLeft(target, needle.Length), needle, comparison);
        }

        /// <summary>
        /// Überprüft, ob der Inhalt mit der angegebenen Zeichenfolge endet.
        /// </summary>
        public static bool EndsWithText(this StringBuilder sbHaystack, string SB_Needle, StringComparison comparison = StringComparison.CurrentCulture)
        {
            // An empty needle always matches, even when the builder is null.
            if (SB_Needle.Length == 0)
                return true;


            // Compares the last SB_Needle.Length characters, or the whole builder when it is
            // shorter.
            return String.Equals(TakeRight(sbHaystack, SB_Needle.Length), SB_Needle, comparison);
        }


        /// <summary>
        /// Hängt den übersetzten und formatierten Text an.
        /// </summary>
        public static void AppendFormat(this StringBuilder target, string value, params object[] arguments)
        {
            // The text goes through Translator.TranslateFormat with the arguments before it is
            // appended, so the appended text is the translated and formatted result.
            string stringValue = Translator.TranslateFormat(value, arguments);
            target.Append(stringValue);
        }

        /// <summary>
        /// Hängt den übersetzten und formatierten Text als Zeile an.
        /// </summary>
        public static void AppendFormatLine(this StringBuilder target, string value, params object[] arguments)
        {
            string stringValue = Translator.TranslateFormat(value, arguments);
            target.AppendLine(stringValue);
        }

        /// <summary>
        /// Schreibt eine Überschrift und darunter eine Linie gleicher Länge.
        /// </summary>
        public static void AppendUnderlined(this StringBuilder target, string value, char lineCharacter = '-')
        {
            // Trailing whitespace is trimmed first so the underline matches the visible heading.
            // For example, "Title  " gives "Title" over "-----".
            value = value.TrimEnd();

            target.AppendLine(value);
            // The underline repeats lineCharacter once for each character of the trimmed heading.
            string line = new String(lineCharacter, value.Length);
            target.AppendLine(line);
        }


        /// <summary>
        /// Ersetzt die Platzhalter im bereitgestellten <paramref name="target"/> Text mit den
        /// angegebenen Argumenten.
        /// </summary>
        public static StringBuilder ReplaceTemplateArguments(this StringBuilder target, params Argument[] arguments)
        {
            // With a null argument array nothing is replaced, not even the built-in names, and the
            // builder comes back unchanged.
            if (arguments != null)
            {
                // The GUID is created on first use and then reused, so every GUID placeholder in
                // one call gets the same value.
                Guid argumentGuid = Guid.Empty;
                // The timestamp is taken once per call, so every time placeholder in one call
                // shows the same moment.
                DateTime argumentTimestamp = DateTime.Now;

                // The builder is edited during the scan, so index is moved past each inserted
                // value at the end of the body.
                for (int index = 0; index < target.Length; ++index)
                {
                    if (target[index] != '{')
                        continue;


                    var placeholderStart = index + 1;

                    // Nach dem Ende des Platzhalters zu suchen.
                    int placeholderEnd = placeholderStart;
                    // Finds the first '}' that is not preceded by a backslash. At placeholderStart
                    // the previous character is the opening '{', so an empty "{}" ends at once.
                    for (; (placeholderEnd < target.Length) && ((target[placeholderEnd] != '}') || (target[placeholderEnd - 1] == '\\')); ++placeholderEnd) ;

                    // An unclosed '{' ends processing entirely, and any placeholders after it stay
                    // untouched.
                    if (placeholderEnd == target.Length)
                    {
                        // Das Ende des Platzhalters fehlte.
                        break;
                    }


                    int placeholderLength = placeholderEnd - placeholderStart;

                    // Contents longer than 200 characters are skipped. Scanning continues at the
                    // next character, so a '{' inside them is examined on its own.
                    if (placeholderLength > 200)
                        continue;


                    // The name ends at the first Resource9 value inside the braces. If there is
                    // none, or it lies beyond the closing brace, the whole content is the name.
                    int nameDelimiterIndex = IndexOfFrom(target, StringResources.Resource9(), placeholderStart);
                    if ((nameDelimiterIndex == -1) || (nameDelimiterIndex > placeholderEnd)) nameDelimiterIndex = placeholderEnd;


                    // The name is taken exactly as written, and the comparisons below are
                    // case-sensitive.
                    string argumentName = SafeSubstring(target, placeholderStart, nameDelimiterIndex - placeholderStart);


                    Argument arg;

                    // With no delimiter this lands past the closing brace, so the format length
                    // below becomes negative and no format text is read.
                    int argumentTail = nameDelimiterIndex + 1;


                    // Built-in names are checked before the caller's arguments, so a caller
                    // argument with a built-in name is never used.
                    if (argumentName == StringResources.Resource271())
                    {
                        arg = new Argument(argumentName, argumentTimestamp);
                    }
                    else if (argumentName == StringResources.Resource272())
                    {
                        // The GUID is created lazily here, once per call.
                        if (argumentGuid == Guid.Empty)
                            argumentGuid = Guid.NewGuid();


                        arg = new Argument(argumentName, argumentGuid);
                    }
                    else if (argumentName == StringResources.Resource273())
                    {
                        // These two built-ins insert the Resource3 and Resource2 values, the same
                        // resources that DefaultPath in RegistryHelpers joins into a path.
                        arg = new Argument(argumentName, StringResources.Resource3());
                    }
                    else if (argumentName == StringResources.Resource274())
                    {
                        arg = new Argument(argumentName, StringResources.Resource2());
                    }
                    else if (argumentName == StringResources.Resource275())
                    {
                        // The random-text spec after the delimiter is a digit count, then
                        // optionally ',' and a mask. For example, "12,0-9" asks for 12 characters
                        // drawn from '0' to '9'.
                        int from_index = nameDelimiterIndex + 1;
                        int nRnd = 0;

                        // The digit loop ends at the closing '}' at the latest; with no delimiter
                        // the count starts past it and stays 0.
                        for (; from_index < placeholderEnd && char.IsDigit(target[from_index]); from_index++)
                            nRnd = (nRnd * 10) + (target[from_index] - '0');

                        StringBuilder maskList = new StringBuilder();
                        // Right after the count, only the end of the placeholder, '&' (which
                        // starts the formats) or ',' (which starts the mask) may follow. Anything
                        // else throws InvalidArgumentException.
                        if ((from_index < placeholderEnd) && (target[from_index] != '&'))
                        {
                            if (target[from_index] != ',')
                            {
                                throw new InvalidArgumentException(Translator.TranslateFormat(StringResources.Resource276(), ','));
                            }


                            // Lesen der zulässigen Zeichen der Maske.
                            from_index++;

                            while ((from_index < placeholderEnd) && (target[from_index] != '&'))
                            {
                                // A backslash takes the next character literally, so '\-', '\&'
                                // and '\\' can be put into the mask.
                                if (target[from_index] == '\\')
                                {
                                    // Das nächste Zeichen unverändert übernehmen.
                                    from_index++;


                                    // The escaped character is added without being checked as a
                                    // range or a terminator.
                                    maskList.Append(target[from_index]);
                                    from_index++;
                                    continue;
                                }


                                // "x-y" expands to every character from x to y inclusive, so "a-d"
                                // adds "abcd". The range is recognised only when all three
                                // characters lie inside the braces, and a reversed range adds
                                // nothing.
                                if ((from_index + 2 < placeholderEnd) && (target[from_index + 1] == '-'))
                                {
                                    char charBegin = target[from_index];
                                    char charEnd = target[from_index + 2];


                                    // The range ends are compared as character codes, so the
                                    // expansion follows code order.
                                    for (char i = charBegin; i <= charEnd; i++)
                                    {
                                        maskList.Append(i);
                                    }


                                    from_index += 3;
                                    continue;
                                }


                                maskList.Append(target[from_index]);
                                from_index++;
                            }
                        }


                        // An empty mask falls back to the 52 letters A–Z and a–z.
                        if (maskList.Length == 0)
                        {
                            for (char i = 'A'; i <= 'Z'; i++)
                            {
                                maskList.Append(i);
                            }

                            for (char i = 'a'; i <= 'z'; i++)
                            {
                                maskList.Append(i);
                            }
                        }


                        var sb_RND = new StringBuilder();

                        for (int i = 0; i < nRnd; i++)
                        {
                            // Each character is picked from the mask by the index from
                            // XorShiftRandom.Generator.Next. A mask character that appears twice,
                            // such as one given both in a range and alone, is picked more often.
                            char charCurrent = maskList[XorShiftRandom.Generator.Next(maskList.Length)];
                            sb_RND.Append(charCurrent);
                        }


                        arg = new Argument(argumentName, sb_RND);


                        // The format part starts where the mask parsing stopped, so any '&'
                        // formats after the spec still apply to the random text.
                        argumentTail = from_index;
                    }
                    else
                    {
                        // Caller arguments are matched by exact, ordinal name, and the first of
                        // any duplicates wins.
                        arg = arguments.FirstOrDefault(candidate => candidate.Name == argumentName);
                    }


                    // An unknown name leaves the placeholder as written. Scanning goes on from the
                    // next character.
                    if (arg == null)
                        continue;


                    // A leading '&' separates the name or spec from the format list and is not
                    // part of the first format.
                    if ((argumentTail < placeholderEnd) && (target[argumentTail] == '&'))
                    {
                        // Die Formatangaben beginnen nach dem Trennzeichen.
                        argumentTail++;
                    }

                    // Everything between here and the closing brace is the raw format list.
                    string partOfTheFormattedValue = SafeSubstring(target, argumentTail, placeholderEnd - argumentTail);

                    // Moving one past the '}' makes the removal below cover the whole placeholder,
                    // braces included.
                    placeholderEnd++;


                    // Formatieren des Argumentwerts.
                    string formattedValue = ValueFormatter.ToText(Convert.ToString(arg.Value));


                    // Formats run only when some format text exists. Otherwise the plain text of
                    // the value is inserted.
                    if (StringExtensions.HasText(partOfTheFormattedValue))
                    {
                        var formatList = new StringList();


                        // Splits on each '&' that is not preceded by a backslash. "upper&left(3)"
                        // gives two entries. The backslash stays in its entry.
                        for (int i = 0; i < partOfTheFormattedValue.Length;)
                        {
                            int formatSeparatorIndex = i;

                            // Finds the next unescaped '&', or the end of the format text.
                            for (; (formatSeparatorIndex < partOfTheFormattedValue.Length)
                                   && ((partOfTheFormattedValue[formatSeparatorIndex] != '&')
                                       || ((formatSeparatorIndex > 0) && (partOfTheFormattedValue[formatSeparatorIndex - 1] == '\\')));
                                formatSeparatorIndex++) ;

                            // Empty entries, such as those from "&&", are dropped.
                            if (formatSeparatorIndex > i)
                                formatList.Add(StringExtensions.Slice(partOfTheFormattedValue, i, formatSeparatorIndex - i));


                            // Skips past the separator to the start of the next entry.
                            i = formatSeparatorIndex + 1;
                        }


                        // Jedes einzelne Format der Reihe nach anwenden.
                        foreach (string formatString0 in formatList)
                        {
                            // An entry containing the Resource277 value is a text replacement, not
                            // a named format. The part before the separator is searched for and
                            // replaced by the text starting two characters after the separator
                            // position.
                            int replaceSeparatorIndex = formatString0.IndexOf(StringResources.Resource277());
                            if (replaceSeparatorIndex != -1)
                            {
                                // An empty search text is rejected, because replacing an empty
                                // string would fail.
                                if (replaceSeparatorIndex == 0)
                                {
                                    throw new FormatException(Translator.TranslateFormat(StringResources.Resource278(), partOfTheFormattedValue));
                                }


                                string formatSubName = formatString0.Substring(0, replaceSeparatorIndex);
                                // The replacement is ordinal and case-sensitive, and it changes
                                // every occurrence in the current value.
                                string replaceValue = StringExtensions.SkipFirst(formatString0, replaceSeparatorIndex + 2);
                                formattedValue = formattedValue.Replace(formatSubName, replaceValue);
                                continue;
                            }


                            // Named formats match after trimming and lowercasing, so the
                            // spelling's case does not matter. Each format works on the result of
                            // the one before it.
                            string formatName = formatString0.Trim().ToLowerInvariant();

                            // The plain and invariant case variants differ only in culture:
                            // ToLower and ToUpper use the current culture, the others do not.
                            if (formatName == StringResources.Resource279())
                                formattedValue = formattedValue.ToLower();
                            else if (formatName == StringResources.Resource284())
                                formattedValue = formattedValue.ToLowerInvariant();
                            else if (formatName == StringResources.Resource285())
                                formattedValue = StringExtensions.LowerFirst(formattedValue);
                            else if (formatName == StringResources.Resource288())
                                formattedValue = StringExtensions.LowerFirstInvariant(formattedValue);
                            else if (formatName == StringResources.Resource280())
                                formattedValue = formattedValue.ToUpper();
                            else if (formatName == StringResources.Resource287())
                                formattedValue = formattedValue.ToUpperInvariant();
                            else if (formatName == StringResources.Resource286())
                                formattedValue = StringExtensions.CapitalizeFirst(formattedValue);
                            else if (formatName == StringResources.Resource289())
                                formattedValue = StringExtensions.CapitalizeFirstInvariant(formattedValue);
                            else if (formatName == StringResources.Resource290())
                                formattedValue = StringExtensions.ToEscapedLiteral(formattedValue);
                            else if (formatName == StringResources.Resource293())
                                formattedValue = StringExtensions.ToQuoted(formattedValue);
                            else if (formatName == StringResources.Resource281())
                                formattedValue = StringExtensions.SplitCamelCase(formattedValue);
                            else if (formatName == StringResources.Resource297())
                                formattedValue = WebUtility.HtmlEncode(formattedValue);
                            else if (formatName == StringResources.Resource294())
                                formattedValue = WebUtility.HtmlDecode(formattedValue);
                            else if (formatName == StringResources.Resource291())
                                formattedValue = Uri.EscapeDataString(formattedValue);
                            else if (formatName == StringResources.Resource282())
                                formattedValue = Uri.UnescapeDataString(formattedValue);
                            else if (formatName == StringResources.Resource292())
                                formattedValue = UrlCoder.UrlEncode(formattedValue);
                            else if (formatName == StringResources.Resource283())
                                formattedValue = UrlCoder.UrlDecode(formattedValue);
                            else if (formatName == StringResources.Resource298())
                                formattedValue = ValueFormatter.ToText(PathHelper.GetParentDirectory(formattedValue)).Trim();
                            else if (formatName == StringResources.Resource299())
                                formattedValue = ValueFormatter.ToText(PathHelper.ResolveDirectory(formattedValue)).Trim();
                            else if (formatName == StringResources.Resource300())
                                formattedValue = ValueFormatter.ToText(PathHelper.GetFileNameSafe(PathHelper.GetParentDirectory(formattedValue))).Trim();
                            else if (formatName == StringResources.Resource295())
                                formattedValue = ValueFormatter.ToText(PathHelper.GetFileNameSafe(formattedValue));
                            else if (formatName == StringResources.Resource296())
                                formattedValue = ValueFormatter.ToText(System.IO.Path.GetFileNameWithoutExtension(formattedValue)).Trim();
                            else if (formatName == StringResources.Resource301())
                                formattedValue = ValueFormatter.ToText(System.IO.Path.GetExtension(formattedValue));
                            else if (formatName == StringResources.Resource302())
                                formattedValue = ValueFormatter.ToText(System.IO.Path.GetFileNameWithoutExtension(ValueFormatter.ToText(System.IO.Path.GetFileNameWithoutExtension(formattedValue)).Trim())).Trim();
                            else if (formatName == StringResources.Resource303())
                                formattedValue = ValueFormatter.ToText(System.IO.Path.GetExtension(ValueFormatter.ToText(System.IO.Path.GetFileNameWithoutExtension(formattedValue)).Trim()));
                            else if (formatName == StringResources.Resource304())
                                formattedValue = ValueFormatter.ToText(PathHelper.GetPathRoot(formattedValue));
                            else if (formatName.StartsWith(StringResources.Resource305()) && formatName.EndsWith(StringResources.Resource63()))
                            {
                                // The count is read between index 5 and the last character. For a
                                // 9-character name that is Slice(name, 5, 3). int.Parse throws on
                                // anything other than an integer.
                                var leftStringCount = int.Parse(StringExtensions.Slice(formatName, 5, formatName.Length - 1 - 5));

                                formattedValue = StringExtensions.TakeLeft(formattedValue, leftStringCount);
                            }
                            else if (formatName.StartsWith(StringResources.Resource306()) && formatName.EndsWith(StringResources.Resource63()))
                            {
                                // The part between index 4 and the last character must be
                                // "start,length". With fewer than two comma parts, args[1] throws.
                                var args = StringExtensions.Slice(formatName, 4, formatName.Length - 1 - 4).Split(',');
                                var argIndex = int.Parse(args[0]);
                                var argLength = int.Parse(args[1]);

                                formattedValue = StringExtensions.Slice(formattedValue, argIndex, argLength);
                            }
                            else if (formatName.StartsWith(StringResources.Resource307()) && formatName.EndsWith(StringResources.Resource63()))
                            {
                                // Same pattern as the left count, with the number starting at
                                // index 6.
                                var rightStringCount = int.Parse(StringExtensions.Slice(formatName, 6, formatName.Length - 1 - 6));

                                formattedValue = StringExtensions.TakeRight(formattedValue, rightStringCount);
                            }
                            else if (formatName.StartsWith(StringResources.Resource308()) && formatName.EndsWith(StringResources.Resource63()))
                            {
                                // Same pattern with the number at index 5. The result drops that
                                // many leading characters.
                                var skipCount = int.Parse(StringExtensions.Slice(formatName, 5, formatName.Length - 1 - 5));

                                formattedValue = StringExtensions.SkipFirst(formattedValue, skipCount);
                            }
                            else if (arg.Value is decimal)
                            {
                                // Any entry that is not a named format is used as a numeric .NET
                                // format string. It is applied to the original arg.Value, not to
                                // the text so far, so earlier formats in the chain are discarded.
                                // The current culture applies, and failures are rethrown as
                                // FormatException with the cause inside.
                                var decimalValue = (decimal)arg.Value;


                                try
                                {
                                    formattedValue = decimalValue.ToString(formatString0);
                                }
                                catch (Exception ex)
                                {
                                    throw new FormatException(Translator.TranslateFormat(StringResources.Resource309(), formatString0, StringResources.Resource310(), ex), ex);
                                }
                            }
                            else if (arg.Value is double)
                            {
                                var doubleValue = (double)arg.Value;


                                try
                                {
                                    formattedValue = doubleValue.ToString(formatString0);
                                }
                                catch (Exception ex)
                                {
                                    throw new FormatException(Translator.TranslateFormat(StringResources.Resource309(), formatString0, StringResources.Resource311(), ex), ex);
                                }
                            }
                            else if (arg.Value is float)
                            {
                                var floatValue = (float)arg.Value;


                                try
                                {
                                    formattedValue = floatValue.ToString(formatString0);
                                }
                                catch (Exception ex)
                                {
                                    throw new FormatException(Translator.TranslateFormat(StringResources.Resource309(), formatString0, StringResources.Resource312(), ex), ex);
                                }
                            }
                            else if (arg.Value is int)
                            {
                                var intValue = (int)arg.Value;


                                try
                                {
                                    formattedValue = intValue.ToString(formatString0);
                                }
                                catch (Exception ex)
                                {
                                    throw new FormatException(Translator.TranslateFormat(StringResources.Resource309(), formatString0, StringResources.Resource313(), ex), ex);
                                }
                            }
                            else if (arg.Value is uint)
                            {
                                var uintValue = (uint)arg.Value;


                                try
                                {
                                    formattedValue = uintValue.ToString(formatString0);
                                }
                                catch (Exception ex)
                                {
                                    throw new FormatException(Translator.TranslateFormat(StringResources.Resource309(), formatString0, StringResources.Resource314(), ex), ex);
                                }
                            }
                            else if (arg.Value is long)
                            {
                                var longValue = (long)arg.Value;


                                try
                                {
                                    formattedValue = longValue.ToString(formatString0);
                                }
                                catch (Exception ex)
                                {
                                    throw new FormatException(Translator.TranslateFormat(StringResources.Resource309(), formatString0, StringResources.Resource315(), ex), ex);
                                }
                            }
                            else if (arg.Value is ulong)
                            {
                                var ulongValue = (ulong)arg.Value;


                                try
                                {
                                    formattedValue = ulongValue.ToString(formatString0);
                                }
                                catch (Exception ex)
                                {
                                    throw new FormatException(Translator.TranslateFormat(StringResources.Resource309(), formatString0, StringResources.Resource316(), ex), ex);
                                }
                            }
                            else
                            {
                                // A format that is not named, with a value that is not one of the
                                // numeric types above, throws. This also applies when the value is
                                // a string.
                                throw new InvalidDataTypeException(Translator.TranslateFormat(StringResources.Resource317(), arg.Name, arg.Value.GetType().Name, formatString0));
                            }
                        }
                    }


                    // Den Platzhalter durch den formatierten Wert ersetzen.
                    target.Remove(index, placeholderEnd - index);
                    // The value is inserted where the '{' stood, after the whole placeholder has
                    // been removed.
                    target.Insert(index, formattedValue);


                    // Moves index to the last inserted character so the loop's ++index resumes
                    // right after the value. Inserted text is never rescanned, so braces in values
                    // stay literal. For example, "a{x}b" with x="1" resumes at 'b'.
                    index += formattedValue.Length;
                    index--;
                }
            }


            return target;
        }
    }
}

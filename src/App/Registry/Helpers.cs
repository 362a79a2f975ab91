/*
 * Localizes UI text and offers small helpers for URL and XML strings. Setting
 * Translator.CurrentLanguage loads an embedded translation resource into a static dictionary and
 * sets the UI culture. TranslateText and TranslateFormat then look strings up in that dictionary.
 * TranslateTree walks a WPF element tree and rewrites labels, text blocks and hyperlink tooltips
 * in place. Both the resource parser and the lookup key on the core text that FindTextBounds
 * leaves after stripping surrounding punctuation, so the two sides match. The dictionary is shared
 * static state, is replaced on every language change, and is read without locking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using GalvoNex.OnlineInstaller;
using Literals;

namespace App.Registry
{
    /// <summary>
    /// Every member is static, so a language change affects every later call to translate text from
    /// anywhere in the process.
    /// </summary>
    internal static class Translator
    {
        public const string ResourcePrefix = "AppTranslation_";
        public const string DefaultCulture = "en-US";
        public const string ReasonSeparator = ". Reason: ";
        internal static string fallbackText;

        /// <summary>
        /// Assigning a new value rebuilds the dictionary and the UI culture. The stored value can
        /// differ from the one assigned, because the fallbacks below replace it with the language
        /// actually found.
        /// </summary>
        public static string CurrentLanguage
        {
            get => currentLanguage;
            set
            {
                if (value != currentLanguage)
                {
                    // The old dictionary is dropped first. If no resource is found or loading
                    // throws, lookups return source text instead of entries from the previous
                    // language.
                    translations = null;
                    System.Globalization.CultureInfo thread_ui_culture;
                    // A blank value keeps the thread's current UI culture and records a fixed
                    // default language name instead of the blank string.
                    if (StringExtensions.IsBlank(value))
                    {
                        thread_ui_culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                        value = StringResources.Resource357();
                    }
                    else
                    {
                        // The culture comes from the requested value before any fallback shortens
                        // or replaces it. An unknown culture name throws CultureNotFoundException
                        // here, and the thread later gets the requested culture even when a more
                        // general translation is used.
                        thread_ui_culture = System.Globalization.CultureInfo.GetCultureInfo(value);
                        // Two language names skip loading entirely. The dictionary stays null, so
                        // TranslateText only applies its token replacements.
                        if (value != StringResources.Resource358() && value != StringResources.Resource357())
                        {
                            var baseNamespace = typeof(MainWindow).Namespace;
                            var translation = InstallerSupport.ReadResourceText(StringResources.Resource359() + value + StringResources.Resource360(), baseNamespace);
                            // Fallback chain: a value such as de-AT first tries its own resource,
                            // then de. Once shortened, value stays de, which lets the next block
                            // try regional variants.
                            if (translation == null && value.Length > 2)
                            {
                                // Try to find a generic language translation
                                var languageCode = StringExtensions.TakeLeft(value, 2);
                                translation = InstallerSupport.ReadResourceText(StringResources.Resource359() + languageCode + StringResources.Resource360(), baseNamespace);
                                value = languageCode;
                            }
                            // Scans manifest names in the order the assembly reports them and
                            // takes the first one that starts with the namespace, the separator
                            // and the two-letter code.
                            if (translation == null && value.Length == 2)
                            {
                                // Try to find a more specific language translation
                                var valueCode = baseNamespace + StringResources.Resource361() + value;
                                var manifestNames = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceNames();
                                foreach (var manifestName in manifestNames)
                                {
                                    if (manifestName.StartsWith(valueCode) && manifestName.EndsWith(StringResources.Resource360()))
                                    {
                                        translation = InstallerSupport.ReadResourceText(manifestName, null);
                                        // The language becomes the culture code read at fixed
                                        // positions near the end of the matched name, and the
                                        // header check below compares against that code.
                                        value = StringExtensions.Slice(manifestName, manifestName.Length - 9, 5);
                                        break;
                                    }
                                }
                            }
                            if (translation != null)
                            {

                                // Empty entries are kept, so the blank separator lines stay in the
                                // array and the fixed positions used below stay aligned.
                                var lines = StringExtensions.SplitOn(translation, System.Environment.NewLine, System.StringSplitOptions.None);
                                // The second line must name the resolved language once its label
                                // prefix and leading whitespace are removed. The guard receives a
                                // resource message for a mismatch.
                                ArgumentGuard.Require(StringExtensions.TrimPrefix(lines[1], StringResources.Resource362(), System.StringComparison.CurrentCulture).TrimStart(Array.Empty<char>()) == value, StringResources.Resource363(), Array.Empty<Argument>());
                                // Capacity estimate only: 11 lines give (11 - 3) / 2 = 4. Each
                                // entry actually takes three lines after the header.
                                translations = new System.Collections.Generic.Dictionary<string, string>((lines.Length - 3) / 2);
                                for (int i = 1 + 1; i < lines.Length - 2; i += 1) // skip first the culture description
                                {
                                    // Each pass expects a blank separator at i, then the source
                                    // text and its translation. For 8 lines: separator at 2, text
                                    // at 3 and 4, separator at 5, text at 6 and 7, then i reaches
                                    // 8 and the loop ends.
                                    if (StringExtensions.HasText(lines[i]))
                                    {
                                        // Uses the 1-based position of the bad separator. The
                                        // exception leaves the setter with currentLanguage
                                        // unchanged and the dictionary partly filled.
                                        throw new System.Exception(StringResources.Resource364() + (1 + i));
                                    }
                                    i += 1; var englishLine = DecodeLine(lines[i]);
                                    i += 1; var translatedLine = DecodeLine(lines[i]);
                                    // Identical pairs are left out. TranslateText falls back to
                                    // the source text on a miss, so the output is the same and the
                                    // dictionary stays smaller.
                                    if (translatedLine != englishLine)
                                    {
                                        translations[englishLine] = translatedLine;
                                    }
                                }
                            }
                            else
                            {
                                // No resource exists at any level, so the default language name is
                                // recorded, while the thread still receives the requested culture.
                                value = StringResources.Resource357();
                            }
                        }
                    }      

                    // Sets both the calling thread and the default used by threads created
                    // afterwards.
                    System.Threading.Thread.CurrentThread.CurrentUICulture = thread_ui_culture;
                    System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = thread_ui_culture;
                    currentLanguage = value;
                    StringExtensions.LoadMessages();
                }
                else
                {
                    // For the same value, only the calling thread's UI culture is reset. The
                    // dictionary and the default thread culture are kept.
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(value);
                }
            }
        }
        /// <summary>
        /// Turns one resource line into a dictionary key or value. It first trims the line to the
        /// same core that TranslateText looks up, then turns escape sequences back into characters,
        /// including Environment.NewLine and a no-break space.
        /// </summary>
        private static string DecodeLine(string line)
        {
            FindTextBounds(line, out int offset, out int limit);
            return line.Substring(offset, limit - offset).
                Replace(StringResources.Resource129(), StringResources.Resource127()).Replace(StringResources.Resource131(), StringResources.Resource319()).
                Replace(StringResources.Resource365(), System.Environment.NewLine).Replace(StringResources.Resource366(), CharExtensions.NoBreakSpace.ToString()).Replace(StringResources.Resource367(), StringResources.Resource185());
        }
        /// <summary>
        /// Finds the core text between leading and trailing punctuation, so that one dictionary key
        /// serves variants such as "Name:" and "Name...". offset never exceeds limit.
        /// </summary>
        public static void FindTextBounds(string text, out int offset, out int limit)
        {
            // Example without either marker: for "  Name: ", offset skips two spaces to 2, and
            // limit drops ' ' and ':' from 8 to 6. The core is Substring(2, 4), "Name".
            offset = 0;
            while (offset < text.Length && leadingTrimChars.Contains(text[offset])) { offset += 1; }
            // After the leading punctuation, one two-character marker is skipped as well.
            if (StringExtensions.Slice(text, offset, 2) == StringResources.Resource368()) { offset += 2; }
            limit = text.Length;
            // A four-character suffix is cut before trailing punctuation is trimmed. Trimming
            // stops at offset, so text made only of punctuation yields an empty core.
            if (text.EndsWith(StringResources.Resource369())) { limit -= 4; }
            while (limit > offset && trailingTrimChars.Contains(text[limit - 1])) { limit -= 1; }
        }

        /// <summary>
        /// Visits the visual descendants of root through VisualChildWalker and then hands the same
        /// callback to VisualTreeWalker. TranslateChildren also follows logical children, so
        /// elements reachable only logically are handled too.
        /// </summary>
        internal static void TranslateTree(DependencyObject root)
        {
            VisualChildWalker.VisitChildren(root, new System.Func<DependencyObject, bool>(TranslateChildren), recurse: true);
            VisualTreeWalker.VisitChildren(root, new System.Func<DependencyObject, bool>(TranslateChildren), true);
        }
        private static bool TranslateChildren(DependencyObject child)
        {
            // Logical children may be plain strings rather than elements. These match no branch
            // and are skipped.
            foreach (var grand_child in LogicalTreeHelper.GetChildren(child))
            {
                if (grand_child is Label label)
                {
                    // Only string content is translated. A Label holding other content is neither
                    // translated nor descended into by this branch.
                    if (label.Content is string content)
                    {
                        label.Content = TranslateText(content);
                    }
                }
                else if (grand_child is TextBlock text_block)
                {
                    if (text_block.Text != null)
                    {
                        text_block.Text = TranslateText(text_block.Text);
                    }
                    // Inlines are only normalized here. Text held inside them is not passed to
                    // TranslateText by this method.
                    if (text_block.Inlines != null)
                    {
                        InlineCollectionExtensions.NormalizeInlines(text_block.Inlines);
                    }
                }
                else if (grand_child is Hyperlink hyperlink)
                {
                    if (hyperlink.Inlines != null)
                    {
                        InlineCollectionExtensions.NormalizeInlines(hyperlink.Inlines);
                    }
                    // The tooltip is HTML-decoded and its blank lines collapsed before lookup. It
                    // is reassigned only when the result differs from the stored string.
                    if (hyperlink.ToolTip is string tool_tip && tool_tip != null)
                    {
                        var decoded_tool_tip = System.Net.WebUtility.HtmlDecode(tool_tip);
                        var decoded_translation = TranslateText(StringExtensions.CollapseBlankLines(decoded_tool_tip, true));
                        if (decoded_translation != tool_tip)
                        {
                            hyperlink.ToolTip = decoded_translation; // http://stackoverflow.com/questions/4336554/does-the-wpf-tooltip-property-understand-html
                        }
                    }
                }
                else if (grand_child is DependencyObject)
                {
                    // Any other element, such as a panel or control, restarts the full walk from
                    // that element.
                    Translator.TranslateTree((DependencyObject)grand_child);  // Recursive call for all the children of this node that are not handled here yet.
                }
            }
            // Always true, so neither walker stops early.
            return true;
        }

        /// <returns>A non-null translated string</returns>
        public static string TranslateFormat(string textToTranslate, params object[] arguments)
        {
            var result = TranslateText(textToTranslate);
            if (arguments?.Length > 0)
            {
                // The arguments are replaced inside the array itself, so a caller that passes an
                // array sees the altered values afterwards. An enum such as FileNotFound is looked
                // up by its split words.
                for (int i = 0; i < arguments.Length; i++)
                {
                    arguments[i] = arguments[i] switch
                    {
                        Exception e => StringExtensions.JoinSentences(ExceptionExtensions.FormatMessage(e), StringResources.Resource13()),
                        string s => StringExtensions.JoinSentences(s, StringResources.Resource13()),
                        Enum s => TranslateText(StringExtensions.SplitCamelCase(s.ToString())),
                        _ => arguments[i]
                    };
                }
            }
            return StringExtensions.SafeFormat(result, arguments);
        }

        /// <returns>A non-null translated string</returns>
        public static string TranslateText(string text)
        {
            // Blank input is returned unchanged without any lookup.
            if (StringExtensions.IsBlank(text)) { return text; }
            // Text containing the separator, but not equal to it, is split with empty pieces
            // removed. Each piece is translated on its own, and the pieces are rejoined with
            // JoinFormat after blank results are dropped.
            if (text.Contains(StringResources.Resource370()) && text != StringResources.Resource370())
            {
                var lines = text.Split(new string[] { StringResources.Resource370() }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < lines.Length; i++)
                {
                    lines[i] = TranslateText(lines[i]);
                }
                return StringExtensions.JoinNonBlank(Translator.JoinFormat, lines);
            }
            FindTextBounds(text, out int offset, out int limit);
            // A core of zero or one character is returned as given.
            if (limit <= offset + 1) { return text; }
            var coreText = text.Substring(offset, limit - offset);
            bool found = false;
            var translation = coreText;
            // With no dictionary loaded, translation stays equal to the core text.
            if (translations != null)
            {
                found = translations.TryGetValue(coreText, out translation);
                if (!found) { translation = coreText; }
            }
            // Context-tagged keys: when nothing matched and the second-to-last character is '|',
            // the last two characters are removed and looked up again, so "Close|w" is tried as
            // "Close". On a miss the stripped text is used, so the tag never reaches the UI.
            if (!found && StringExtensions.CharAt(coreText, coreText.Length - 2) == '|')
            {
                var msgContext = StringExtensions.TakeLeft(coreText, coreText.Length - 2);
                if (translations != null)
                {
                    found = translations.TryGetValue(msgContext, out translation);
                }
                if (!found) { translation = msgContext; }
            }
            translation = translation.Replace(StringResources.Resource131(), StringResources.Resource319()).Replace(StringResources.Resource129(), StringResources.Resource127()).Replace(StringResources.Resource371(), StringResources.Resource185()).Replace(StringResources.Resource366(), CharExtensions.NoBreakSpace.ToString());
            // Restores the punctuation FindTextBounds removed. With an entry Name→Nom, "Name:"
            // becomes "Nom:".
            translation = StringExtensions.TakeLeft(text, offset) + translation + StringExtensions.SkipFirst(text, limit);
            // Three placeholder tokens become the product name, company name and version. This
            // runs after lookup, so dictionary keys keep the tokens.
            translation = translation.Replace(StringResources.Resource372(), MainWindow.GetProgramInfo().GetProductName()).Replace(StringResources.Resource373(), MainWindow.GetProgramInfo().GetCompanyName()).Replace(StringResources.Resource374(), MainWindow.GetProgramInfo().GetVersion());
            return translation;
        }

        /// <summary>
        /// Adds or overwrites one entry. A translation resource must already be loaded; otherwise
        /// the dictionary is null and the indexer throws NullReferenceException.
        /// </summary>
        internal static void AddTranslation(string text, string translation)
        {
            translations[text] = translation;
        }

        /// <summary>
        /// ')' is trimmed only at the start and '(' only at the end of a text.
        /// </summary>
        private static readonly char[] leadingTrimChars = new char[] { ' ', '.', ',', '*', ')' };
        private static readonly char[] trailingTrimChars = new char[] { ' ', '.', ',', '…', ':', '²', '³', '(', '™', '©', '®', CharExtensions.NoBreakSpace };

        /// <summary>
        /// Null whenever no translation resource is loaded; TranslateText then returns source text.
        /// </summary>
        private static Dictionary<string, string> translations;
        private static string currentLanguage = StringResources.Resource357();
        /// <summary>
        /// Public and writable. TranslateText splits on the resource value directly and uses this
        /// field only to rejoin the pieces.
        /// </summary>
        public static string JoinFormat = StringResources.Resource370();
    }

    /// <summary>
    /// Calls func on every direct visual child first, then descends only when
    /// recurse is set; a false from func ends the walk at once. Non-Visual nodes are skipped.
    /// </summary>
    internal class VisualChildWalker
    {
        public static bool VisitChildren(DependencyObject parent, System.Func<DependencyObject, bool> func, bool recurse = false)
        {
            if (parent is Visual visual)
            {
                var childCount = VisualTreeHelper.GetChildrenCount(parent);
                for (int i = 0; i < childCount; i++)
                {
                    var child = VisualTreeHelper.GetChild(parent, i);      // get child nº "i"
                    if (!func(child)) { return false; }
                }
                if (recurse)
                {
                    // A whole level is visited before its subtrees. For A with children B and C,
                    // where B has child D, func runs on B, C, then D, and only then on C's
                    // children.
                    for (int i = 0; i < childCount; i++)
                    {
                        if (!VisitChildren(VisualTreeHelper.GetChild(parent, i), func, true))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }

    internal static class UrlCoder
    {
        public static string UrlEncode(string text)
        {
            // Starts from WebUtility's encoding and applies two further substitutions to it.
            // UrlDecode applies only WebUtility.UrlDecode, with no matching step.
            return System.Net.WebUtility.UrlEncode(text).Replace(StringResources.Resource375(), StringResources.Resource11()).Replace(StringResources.Resource250(), StringResources.Resource376());
        }
        public static string UrlDecode(string text)
        {
            return System.Net.WebUtility.UrlDecode(text);
        }
    }

    public static class XmlSerializerHelper
    {
        public static System.Xml.Serialization.XmlAttributeOverrides XmlOverrides
        {
            get
            {
                // Each read builds a new object that hides two members of System.Drawing.Rectangle
                // from XML serialization. Serialize and Deserialize below do not take it, so
                // callers pass it to their own serializer.
                var xmlIgnore = new System.Xml.Serialization.XmlAttributes { XmlIgnore = true };

                var overrides = new System.Xml.Serialization.XmlAttributeOverrides();
                overrides.Add(typeof(System.Drawing.Rectangle), StringResources.Resource377(), xmlIgnore);
                overrides.Add(typeof(System.Drawing.Rectangle), StringResources.Resource378(), xmlIgnore);
                return overrides;
            }
        }

        /// <summary>
        /// Serializes an object of type T in to an xml string
        /// </summary>
        /// <param name="obj">Object to serialize</param>
        /// <param name="omitXmlDeclaration">Omit the xml declaration tag</param>
        /// <param name="omitNamespaces">Skip adding namespaces</param>
        /// <returns>Xml string</returns>
        public static string Serialize<T>(T obj, bool omitXmlDeclaration = true, bool omitNamespaces = true)
        {
            // Uses the runtime type of obj rather than T, so a derived instance keeps its own
            // members. A null obj throws NullReferenceException here.
            var serializer = new XmlDataSerializer(obj.GetType());
            var sb = new System.Text.StringBuilder();
            var settings = new System.Xml.XmlWriterSettings();
            settings.OmitXmlDeclaration = omitXmlDeclaration;
            var namespaces = new System.Xml.Serialization.XmlSerializerNamespaces();
            if (omitNamespaces) { namespaces.Add(StringResources.Resource15(), StringResources.Resource15()); }    // Remove all namespace references
            using (var stringWriter = System.Xml.XmlWriter.Create(sb, settings))
            {
                serializer.Serialize(stringWriter, obj, namespaces);
                return sb.ToString();
            }
        }

        /// <summary>
        /// Deserialize an xml string in to an object of Type T
        /// </summary>
        public static T Deserialize<T>(string xml)
        {
            // Uses T directly and casts the result, so the XML root must match T.
            var deserializer = new XmlDataSerializer(typeof(T));
            using (var sr = new System.IO.StringReader(xml))
            {
                return (T)deserializer.Deserialize(sr);
            }
        }
    }
}

using System;
using System.Text;
using System.Text.RegularExpressions;
using GalvoNex.OnlineInstaller;
using Literals;
using static System.Environment;

// ReSharper disable once CheckNamespace

namespace App.Registry;

/// <summary>
/// Builds regular expressions from search text and applies them.
/// </summary>
public static class PatternHelper
{
  /// <summary>
  /// Matches a dotted version number of up to four parts.
  /// </summary>
  public const string VersionPattern = @"((\d{1,10})+([.]\d{1,10}){0,3})";

  /// <summary>
  /// Builds the regular expression pattern text for a search.
  /// </summary>
  /// <param name="text">The text to search for.</param>
  /// <param name="findType">How the text is interpreted.</param>
  /// <param name="isMatchingWholeWord">Whether the text must match a whole word.</param>
  /// <param name="isFirst">Whether the text must be at the start.</param>
  /// <param name="isOnly">Whether a fixed pattern is used instead of the text.</param>
  /// <param name="isDontMatchMultipleLines">Selects the ending used with <paramref name="isFirst"/>.</param>
  public static string BuildPattern( string text, FindType findType,
    bool isMatchingWholeWord = false, bool isFirst = false,
    bool isOnly = false, bool isDontMatchMultipleLines = false )
  {
    StringBuilder pattern = new StringBuilder();

    // isOnly wins over every other option, including empty text, and disables the whole-word and
    // start anchors.
    if(isOnly)
    {
      pattern.Append( StringResources.Resource228() );
    }
    else if(string.IsNullOrEmpty( text ))
    {
      pattern.Append( StringResources.Resource229() );
    }
    else
    {
      switch(findType)
      {
        case FindType.Plain: // a normal text search
          // Plain text is fully escaped so regex metacharacters match literally.
          pattern.Append( Regex.Escape( text ) );
          break;
        case FindType.Pattern:
          // Wildcards are escaped first and the escaped forms are then swapped for regex
          // fragments, so only those two characters act as wildcards.
          string patternEscaped = Regex.Escape(text)
            .Replace( StringResources.Resource230(), StringResources.Resource231() )
            .Replace( StringResources.Resource232(), StringResources.Resource233() );
          pattern.Append( patternEscaped );
          break;
        case FindType.Regex:
          // this is a normal regex pattern.
          pattern.Append( text );
          break;
        default:
          throw new InvalidEnumValueException(findType);
      }
      // Whole word takes precedence; when it is set, isFirst is ignored.
      if(isMatchingWholeWord)
      {
        pattern.Insert( 0, StringResources.Resource234() );
        pattern.Append( StringResources.Resource234() );
      }
      else if(isFirst)
      {
        pattern.Insert( 0, '^' );
        // The ending added after the start anchor depends on the multiline option passed in.
        if(isDontMatchMultipleLines)
        {
          pattern.Append( StringResources.Resource235() );
        }
        else
        {
          pattern.Append( StringResources.Resource236() );
        }
      }
    }

    return pattern.ToString();
  }

  /// <summary>
  /// Compiles a <see cref="System.Text.RegularExpressions.Regex"/> regular expression.
  /// </summary>
  public static Regex BuildRegex( string text, FindType findType,
      RegexOptions options, bool isMatchingWholeWord = false, bool isFirst = false, bool isOnly = false )
  {
      return new Regex
    (
      BuildPattern( text, findType,
          isMatchingWholeWord, isFirst,
          isOnly,
          ( options & RegexOptions.Multiline ) != 0 ),
        options
    );
  }

  /// <summary>
  /// Compiles a <see cref="System.Text.RegularExpressions.Regex"/> regular expression.
  /// </summary>
  public static Regex BuildRegexWithCase( string text, FindType findType,
    bool isMatchingCase, bool isMatchingWholeWord = false, bool isFirst = false,
    bool isOnly = false, bool isDontMatchMultipleLines = false )
  {
    RegexOptions options = RegexOptions.None;
    if(!isMatchingCase)
    {
      options |= RegexOptions.IgnoreCase;
    }
    if(isDontMatchMultipleLines)
    {
      options |= RegexOptions.Multiline;
    }

    return BuildRegex( text, findType, options, isMatchingWholeWord, isFirst, isOnly );
  }

  /// <summary>
  /// Compiles a <see cref="System.Text.RegularExpressions.Regex"/> regular expression.
  /// </summary>
  public static Regex BuildPatternRegex( string text, RegexOptions options,
    bool isMatchingWholeWord = true )
  {
    return BuildRegex( text, FindType.Pattern, options, isMatchingWholeWord);
  }

  /// <summary>
  /// Compiles a <see cref="System.Text.RegularExpressions.Regex"/> regular expression.
  /// </summary>
  public static Regex BuildComparisonRegex( string text,
    StringComparison comparisonType = StringComparison.CurrentCultureIgnoreCase,
    bool isMatchingWholeWord = true )
  {
    RegexOptions options;
    switch(comparisonType)
    {
      case StringComparison.CurrentCulture: // default
        options = RegexOptions.None;
        break;
      case StringComparison.CurrentCultureIgnoreCase:
        options = RegexOptions.IgnoreCase;
        break;
      case StringComparison.InvariantCultureIgnoreCase:
        options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
        break;
      default:
        // Ordinal and invariant case-sensitive comparisons are not supported and throw.
        throw new InvalidEnumValueException(comparisonType);
    }
    return BuildPatternRegex( text, options, isMatchingWholeWord );
  }

  /// <summary>
  /// Replaces each asterisk and question mark with a numbered replacement token.
  /// </summary>
  public static string ConvertWildcards( string? pattern )
  {
    if(StringExtensions.HasText( pattern ))
    {
      StringBuilder sb = new StringBuilder( pattern );

      int counter = 0;
      for(int i = 0; i < sb.Length; i++)
      {
        if(sb[ i ] == '*' || sb[ i ] == '?')
        {
          // Each wildcard becomes a numbered token such as token1, token2 in order; i is advanced
          // past the inserted token so it is not scanned again.
          sb.Remove( i, 1 );
          sb.Insert( i, StringResources.Resource236() + ( ++counter ) );
          i++;
        }
      }
      pattern = sb.ToString();
    }

    // A blank pattern is returned unchanged, and a null one as an empty string.
    return ValueFormatter.ToText(pattern);
  }

  /// <summary>
  /// Allows C style backslash escapes of form: \a \b \cX \e \f \n \r \t \v \uXXXX \xXX \nnn (octal)
  /// </summary>
  /// <param name="toUnescape">The string to unescape.</param>
  /// <returns>The unescaped string.</returns>
  /// <exception cref="InvalidArgumentException">
  /// An invalid escape sequence was found.
  /// </exception>
  public static string UnescapeString( string? toUnescape )
  {
    // Text shorter than two characters cannot hold an escape and is returned as is, including
    // null.
    if(StringExtensions.IsBlank( toUnescape ) || ( toUnescape!.Length < 2 ))
    {
      return toUnescape!;
    }

    StringBuilder sb = new StringBuilder();
    char ch;
    ushort temp;
    int lastIndex = toUnescape.Length - 2;

    for(int i = 0; i < toUnescape.Length; i++)
    {
      ch = toUnescape[ i ];
      // A backslash in the last position has no following character and is kept literally.
      if((i <= lastIndex) && ( ch == '\\' ))
      {
        int startIndex = i;
        i++;
        ch = toUnescape[ i ];
        switch(ch)
        {
          case 'a':
            sb.Append('\a');
            break;
          case 'b':
            sb.Append('\b');
            break;
          case 'c':
            i++;
            ch = StringExtensions.CharAt( toUnescape, i );
            if(!CharExtensions.IsAsciiLetter( ch ))
            {
              throw new InvalidArgumentException
                ( Translator.TranslateFormat( StringResources.Resource237(), StringExtensions.Slice( toUnescape, startIndex, 3 ), toUnescape ) );
            }
            ch = char.ToUpper( ch );
            // \cX gives a control character: the letter is uppercased and 64 is subtracted, so \cA
            // is 1 and \cZ is 26.
            temp = (ushort)(ch - 64);
            sb.Append( (char)temp );
            break;
          case 'e':
            sb.Append( '\x1B');
            break;
          case 'f':
            sb.Append('\f');
            break;
          case 'n':
            sb.Append('\n');
            break;
          case 'r':
            sb.Append('\r');
            break;
          case 't':
            sb.Append('\t');
            break;
          case 'u': // unicode escape maximum of 4 hex chars
            i++;
            try
            {
              // Exactly four hex digits are read; fewer remaining characters make Substring throw,
              // which is reported as an invalid escape.
              temp = Convert.ToUInt16( toUnescape.Substring( i, 4 ), 16 );
            }
            catch
            {
              throw new InvalidArgumentException
                ( Translator.TranslateFormat( StringResources.Resource237(), StringExtensions.Slice( toUnescape, startIndex, 6), toUnescape ) );
            }
            sb.Append( (char)temp );
            // The loop's own increment skips the last digit, so only three more are added here.
            i += 3;
            break;
          case 'v':
            sb.Append( '\v');
            break;
          case 'x': // hex escape maximum of 2 hex chars
            i++;
            try
            {
              temp = Convert.ToUInt16( toUnescape.Substring( i, 2 ), 16 );
            }
            catch
            {
              throw new InvalidArgumentException
                ( Translator.TranslateFormat( StringResources.Resource237(), StringExtensions.Slice( toUnescape, startIndex, 4 ), toUnescape ) );
            }
            sb.Append( (char)temp );
            i += 1;
            break;
          default:
            if((ch >= '0') && ( ch <= '9' ))
            {
              try
              {
                // A digit starts a three-digit octal escape, so \101 is 65; the digits 8 and 9
                // fail the conversion and throw.
                temp = Convert.ToUInt16( toUnescape.Substring( i, 3 ), 8 );
              }
              catch
              {
                throw new InvalidArgumentException
                  ( Translator.TranslateFormat( StringResources.Resource237(), StringExtensions.Slice( toUnescape, startIndex, 4 ), toUnescape ) );
              }
              sb.Append( (char)temp );
              i += 2;
            }
            else
            {
              // An unknown escape keeps only the character after the backslash, so \q gives q.
              sb.Append( ch );
            }
            break;
        } // End switch
      }
      else
      {
        sb.Append( ch );
      }
    }

    return sb.ToString();
  }

  /// <summary>
  /// Replaces the matches of <paramref name="regex"/> in <paramref name="input"/> according to the find type.
  /// </summary>
  /// <param name="regex">The compiled search.</param>
  /// <param name="input">The text to replace in.</param>
  /// <param name="findType">How the replacement is interpreted.</param>
  /// <param name="replace">The replacement.</param>
  /// <returns>The text with the replacements made.</returns>
  public static string ReplaceWithMode( this Regex regex, string input, FindType findType, string replace )
  {
      string result;
      switch(findType)
      {
        case FindType.Regex:
        // plain Regex, first group will be filled in like this: str = Regex.Replace( str, "$1", "Name" );
        result = regex.Replace( input, replace );
        break;
        case FindType.Pattern:
        // The wildcards of the replacement are turned into replacement tokens first.
        string escapedReplace = ConvertWildcards( replace );
        result = regex.Replace(input, escapedReplace);
        break;
        case FindType.Plain:
        // replace each non-empty match literally, starting from the end
        MatchCollection matches
            = Regex.Matches( input, regex.ToString(), regex.Options );
        result = input;
        // Matches are replaced from the last one back, so earlier indexes stay valid while the
        // text changes length.
        for(int i = matches.Count - 1; i >= 0; --i)
        {
          // stop eating empty strings, bad things happen, and can throw exceptions
          if(matches[i].Length > 0)
          {
            result =  StringExtensions.TakeLeft(result, matches[i].Index )
                        + replace + StringExtensions.SkipFirst( result, matches[i].Index + matches[i].Length );
          }
        }
        break;
        default:
        throw new InvalidEnumValueException(findType);
      }
      return result;
  }

  /// <summary>
  /// Uses match type to set up negative entries.
  /// this isn't case-insensitive matching friendly.
  /// </summary>
  /// <param name="value">The match value.</param>
  /// <param name="pattern">The match pattern.</param>
  /// <param name="comparisonType">Type of the comparison.</param>
  /// <returns><see langword='true'/> if a match.</returns>
  public static bool ContainsText(string value, string pattern,
      StringComparison comparisonType = StringComparison.CurrentCulture)
  {
    // A value with the special prefix or keyword matches every pattern.
    if(IsSpecialPrefix(value))
    {
      return true;
    }

    // The two prefixes select case-sensitive and case-insensitive embedded patterns;
    // comparisonType applies only to the plain equality.
    if(value.StartsWith( StringResources.Resource238() ))
    {
      return MatchesEmbeddedPatterns( StringResources.Resource238(), value, pattern, RegexOptions.None);
    }
    if(value.StartsWith( StringResources.Resource239() ))
    {
      return MatchesEmbeddedPatterns( StringResources.Resource239(), value, pattern, RegexOptions.IgnoreCase);
    }

    return string.Equals( value, pattern, comparisonType );
  }

  /// <summary>
  ///   Uses intermediate value to look for hidden regex search patterns.
  /// </summary>
  /// <param name="intermediateValue">The prefix that starts each pattern.</param>
  /// <param name="path">The value holding the patterns.</param>
  /// <param name="target">The target.</param>
  /// <param name="comparisonType">comparison type.</param>
  /// <returns>True if a match.</returns>
  private static bool MatchesEmbeddedPatterns( string intermediateValue, string path,
    string target, RegexOptions comparisonType)
  {
    // As we wander through the path, look for subregions to pull out and compare
    int i = intermediateValue.Length;

    if(i >= path.Length)
    {
      // A prefix with no pattern after it matches only empty target text.
      return string.IsNullOrEmpty( target );
    }
    while( i < path.Length )
    {
      int nearestEnd = StringExtensions.IndexOrLength( path, StringResources.Resource240(), i );
      int anotherStart = StringExtensions.IndexOrLength( path, intermediateValue, i );
      // Each pattern ends at the nearest closing marker or the next prefix, whichever comes first.
      if(anotherStart < nearestEnd)
      {
        nearestEnd = anotherStart;
      }
      string subValue = path.Substring( i, nearestEnd - i );

      if( subValue != StringResources.Resource15() )
      {
        // Each sub-pattern is compiled on every call, and an invalid one throws ArgumentException.
        Regex regex = new Regex(subValue, comparisonType );
        if(regex.IsMatch( target ))
        {
          return true;
        }
      } // Ignore an empty whole-path with empty value
      else if(string.IsNullOrEmpty( target ))
      {
        return true;
      }

      if(nearestEnd >= anotherStart)
      {
        break;
      }

      // The next pattern starts four characters past the end marker, so the marker is taken to be
      // four characters long.
      i = nearestEnd + 4;
    }
    return false;
  }

  /// <summary>
  /// <see langword='true'/> if the value starts with the special prefix or equals one of the special keywords.
  /// </summary>
  public static bool IsSpecialPrefix(string value)
  {
    return value.StartsWith( StringResources.Resource241()) || StringExtensions.EqualsAnyCulture( value, StringResources.Resource242(), StringResources.Resource243(), StringResources.Resource244(), StringResources.Resource245(), StringResources.Resource246(), StringResources.Resource247(), StringResources.Resource248(), StringResources.Resource249() );
  }

  /// <summary>
  ///   Removes a leading filter prefix, and the pattern part that belongs to it, from the text.
  /// </summary>
  /// <param name="escapedPattern">The filter text.</param>
  /// <returns>The text after the prefix, or the input when it has no known prefix.</returns>
  public static string StripPrefix(string escapedPattern)
  {
    string str = ValueFormatter.ToText(escapedPattern).TrimStart(Array.Empty<char>());
      if( str.StartsWith( StringResources.Resource241() ) )
    {
      // The fixed skip lengths 5, 9 and 7 must stay equal to the lengths of the matching prefixes.
      return StringExtensions.SkipFirst( str, 5 );
    }
      if(str.StartsWith(StringResources.Resource239()))
      {
        // The search for the closing prefix starts after the opening one; without a closing prefix
        // the result is empty.
        int i = str.IndexOf( StringResources.Resource239(), 9 );
        if(i != -1)
        {
            return StringExtensions.SkipFirst(str, i + 9);
        }
        return StringResources.Resource15();
      }
      if( str.StartsWith( StringResources.Resource238() ) )
      {
      int i = str.IndexOf( StringResources.Resource238(), 7 );
      if(i != -1)
      {
        return StringExtensions.SkipFirst( str, i + 7 );
      }
      return StringResources.Resource15();
      }
    // With no known prefix the original untrimmed input is returned, not the trimmed copy.
    return escapedPattern;
  }

  /// <summary>
  /// Quotes the text when it contains a '+' or '-' and does not already start with the quote marker.
  /// </summary>
  public static string QuoteIfHasOperator(string text)
  {
    if(( text != null )
      && ( text.IndexOfAny(new[] {'+', '-'}) != -1)
      && ( !text.StartsWith( StringResources.Resource221() )))
    {
      return StringExtensions.ToQuoted(text);
    }

    return text!;
  }
}

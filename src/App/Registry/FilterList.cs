using System;
using System.Collections.Generic;
using System.Xml.Serialization;

// ReSharper disable once CheckNamespace

namespace App.Registry;

/// <summary>A collection of search criteria entries.</summary>
public class FilterList : List<FilterRule>
{
  /// <summary>
  /// Walks the collection looking for a pattern match match.
  /// </summary>
  /// <param name="text">The text to look for matches.</param>
  /// <returns><see langword='true'/> if the text is shown according to the search filters</returns>
  public bool IsIncluded( string text )
  {
    // The file name is computed once for the rules that match against it rather than against the
    // whole text.
    string fileName = PathHelper.GetFileNameSafe( text );
    bool isInclude = false;

    // ReSharper disable once UsageOfDefaultStructEquality
    if ( ( Count == 0 ) || ( this[ 0 ].Include == false ) )
    {
      isInclude = true; // include by default when there are no filters or the first one hides lines
    }

    // Every rule is checked and the last matching rule decides, so later rules override earlier
    // ones.
    foreach(FilterRule filter in this)
    {
      bool isMatch;
      if(filter.NormalizeInput)
      {
        // Every rule must have a Pattern set, otherwise this throws NullReferenceException.
        isMatch = filter.Pattern!.IsMatch( fileName );
      }
      else
      {
        isMatch = filter.Pattern!.IsMatch( text);
      }

      if(isMatch)
      {
        isInclude = filter.Include;
      }
    }

    return isInclude;
  }

  /// <summary>
  /// Detects if the search-replace expression identifies as a search-filter instead of search-replace expression.
  /// </summary>
  /// <param name="pattern">
  /// Patterns look like this, starting filters with a "-".<br />
  /// -(group2|person3)\s+type\s+99 : will find "group2  Type   99" but not show it.<br />
  /// +bobs\s+house.*green$         : will show lines that have "Bobs house" in them and end with green.
  /// </param>
  /// <returns>
  ///   <see langword="true"/> is the pattern is a search filter expression.
  /// </returns>
  public static bool ContainsOperator( string pattern )
  {
    if(pattern == null)
    {
      return false;
    }
    // ReSharper disable once AssignNullToNotNullAttribute
    if(PathHelper.ContainsSpecialToken(pattern))
    {
      return true;
    }

    // A plus or minus inside double quotes is not an operator; each quote toggles the state, so an
    // unclosed quote hides the rest of the line.
    bool notInQuotes = true;
    for(int i = 0; i < pattern.Length; i++)
    {
      if(pattern[ i ] == '"')
      {
        notInQuotes = !notInQuotes;
        continue;
      }
      if(notInQuotes && CharExtensions.IsAnyOf(  pattern[ i ], '+', '-' ))
      {
        return true;
      }
    }
    return false;
  }
}

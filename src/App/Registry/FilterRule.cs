using System;
using System.Text.RegularExpressions;
using GalvoNex.OnlineInstaller;
using Literals;

// ReSharper disable once CheckNamespace
namespace App.Registry;

/// <summary>
/// Holds one line of the search filters.
/// </summary>
public class FilterRule
{
  /// <summary>
  /// Property backer.
  /// </summary>
  private Regex? _filter;

  /// <summary>
  /// Gets or sets the filter Regex compiled from the pattern.
  /// </summary>
  public Regex? Pattern
  {
    get
    {
      return _filter;
    }
    set
    {
      _filter = value;
    }
  }

  /// <summary>
  /// Whether the filter stops the line from showing or not.
  /// </summary>
  private bool _isIncluded;

  /// <summary>
  /// Gets or sets a value indicating <see langword='true'/> shows the line, <see langword='false'/> hides the line.
  /// </summary>
  public bool Include
  {
    get
    {
      return _isIncluded;
    }
    set
    {
      _isIncluded = value;
    }
  }

  /// <summary>
  /// Property backer.
  /// </summary>
  private bool _isNormalizingInput;

  /// <summary>
  /// Gets or sets a value indicating the pattern is matched against the file name taken from the text
  /// instead of the whole text.
  /// </summary>
  public bool NormalizeInput
  {
    get
    {
      return _isNormalizingInput;
    }
    set
    {
      _isNormalizingInput = value;
    }
  }

  /// <summary>
  /// Convert to a human readable string. For debugging purposes only, do not rely on contents.
  /// </summary>
  public override string ToString()
  {
    // Either label is followed by the pattern, so every rule needs a non-null Pattern or this
    // throws.
    return (this.Include
      ? StringResources.Resource250()
      : StringResources.Resource52()) + this.Pattern!.ToString();
  }
}

/*
 * Helpers for joining non-blank strings and for trimming or blank-testing single strings.
 */
using System;
using System.Collections.Generic;

internal static partial class StringUtils
{
  /// <summary>
  /// Forwards to the three-argument overload with true.
  /// </summary>
  public static string JoinNonBlank(string text, string[] parts) => StringUtils.JoinNonBlank(text, parts, true);

  [Serializable]
  private sealed class StringHelpers
  {
    /// <summary>
    /// These delegates are not assigned here and stay null until set.
    /// </summary>
    public static Func<string, bool> NotBlankFilter;

    public static Func<string, string> Trimmer;

    public static readonly StringHelpers Instance = new();
    /// <summary>
    /// False for null, empty or whitespace-only input.
    /// </summary>
    internal bool IsNotBlank(string l) => !string.IsNullOrWhiteSpace(l);

    /// <summary>
    /// Null input returns null instead of throwing.
    /// </summary>
    internal string Trim(string l) => l?.Trim();
  }
}

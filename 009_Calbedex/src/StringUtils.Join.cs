using System.Collections.Generic;
using System.Linq;

internal static partial class StringUtils
{
  /// <summary>
  /// Joins the parts that are not blank (StringHelpers.IsNotBlank) with the separator text; with
  /// trim set, each part is trimmed first (StringHelpers.Trim).
  /// </summary>
  public static string JoinNonBlank(string text, IEnumerable<string> parts, bool trim)
  {
    IEnumerable<string> kept = parts.Where(StringHelpers.Instance.IsNotBlank);
    if (trim)
      kept = kept.Select(StringHelpers.Instance.Trim);
    return string.Join(text, kept);
  }
}

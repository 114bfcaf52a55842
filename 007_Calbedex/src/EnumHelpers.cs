using System;
using System.Collections.Generic;
using System.Linq;

internal static class EnumHelpers {
  /// <summary>
  /// Find maximal value from a <b>list of enums</b>
  /// </summary>
  /// <param name="enums">
  /// list of enums, must not be null or empty
  /// </param>
  /// <typeparam name="T">
  /// some enum that is to be found a maximal value of
  /// </typeparam>
  /// <returns> enum with maximal value from list </returns>
  public static T GetMaxValue<T>(List<T> enums) {
    // Checked at run time because T carries no enum constraint here.
    if (!typeof(T).IsEnum) {
      throw new ArgumentException(ResourceStringLoader.LookupString(1372474542));
    }
    if (enums == null || enums.Count == 0) {
      throw new ArgumentException(ResourceStringLoader.LookupString(1372474483));
    }
    // Starting from the first element means a list with one element returns that element.
    T max = enums[0];
    foreach (T e in enums) {
      // Comparer<T>.Default orders enums by their underlying numeric value, not by declaration
      // order.
      if (Comparer<T>.Default.Compare(e, max) > 0) {
        max = e;
      }
    }
    return max;
  }

  /// <summary>
  /// Returns each enumerable-value for an enum-type, generic or concrete type
  /// </summary>
  /// <typeparam name="T">
  /// an enum
  /// </typeparam>
  /// <returns>
  /// Each single enumerable value of type T
  /// </returns>
  public static IEnumerable<T> GetEnumValues<T>() where T : Enum {
    return Enum.GetValues(typeof(T)).Cast<T>();
  }

  // Method-style instead of function style
  public static bool IsNullOrEmpty<T>(this IEnumerable<T> coll) {
    // Any() may start enumerating the sequence, so a lazy source can run its work once here.
    return coll == null || !coll.Any();
  }
}

using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Extensions for converting between entity ids and long-numbers
/// </summary>
internal static class EntityIdExtensions {
  /// <summary>
  /// overload for allowing calling for nullable entities without explicit null-check
  /// </summary>
  public static long? ToNullableLong(this EntityId? value) {
    // Null stays null instead of being read as a default id.
    return value.HasValue ? (long)value.GetValueOrDefault() : (long?)null;
  }

  /// <summary>
  /// overload for converting a list of entity ids to a list of long
  /// </summary>
  public static List<long> ToLongList(this List<EntityId> value) {
    // A null list gives null; the array and enumerable overloads below throw on null instead.
    return value?.ConvertAll(x => x.GetValue());
  }

  /// <summary>
  /// overload for converting an array of entity ids to an array of long
  /// </summary>
  public static long[] ToLongArray(this EntityId[] value) {
    long[] l = new long[value.Length];
    for (int i = 0; i < value.Length; i++) {
      l[i] = value[i].GetValue();
    }
    return l;
  }

  /// <summary>
  /// overload for converting an array of nullable entity ids to an array of nullable long
  /// </summary>
  public static long?[] ToNullableLongArray(this EntityId?[] value) {
    long?[] l = new long?[value.Length];
    for (int i = 0; i < value.Length; i++) {
      // Each null slot stays null, so positions line up with the input.
      l[i] = value[i] is { } v ? v.GetValue() : (long?)null;
    }
    return l;
  }

  /// <summary>
  /// overload for converting an enumerable of entity ids to an enumerable of long
  /// </summary>
  public static IEnumerable<long> ToLongEnumerable(this IEnumerable<EntityId> value) {
    return value.Select(x => x.GetValue());
  }

  /// <summary>
  /// same as <see cref="EntityId.GetValue"/> but with extension-method style
  /// </summary>
  public static long ToLong(this EntityId value) {
    return value.GetValue();
  }

  /// <summary>
  /// overload for converting a list of int to a list of entity ids
  /// </summary>
  public static List<EntityId> LongListToEntityIds(this List<int> value) {
    // Each int is widened to long before the cast, so no value is lost.
    return value?.ConvertAll(x => (EntityId)(long)x);
  }

  /// <summary>
  /// overload for converting an array of int to an array of entity ids
  /// </summary>
  public static EntityId[] ToEntityIdArray(this int[] value) {
    return value.Select(x => (EntityId)(long)x).ToArray();
  }

  /// <summary>
  /// overload for converting a list of long to a list of entity ids
  /// </summary>
  public static List<EntityId> LongListToEntityIds(this List<long> value) {
    // Null in gives null out; an empty list gives an empty list.
    return value?.ConvertAll(x => (EntityId)x);
  }

  /// <summary>
  /// overload for converting an array of long to an array of entity ids
  /// </summary>
  public static EntityId[] LongArrayToEntityIds(this long[] value) {
    return value.Select(x => (EntityId)x).ToArray();
  }
}

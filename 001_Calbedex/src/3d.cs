internal static partial class CheckHelpers {
    /// <summary>
    /// Logs the name between two resolved fragments only when the condition is false, then returns
    /// the condition unchanged so callers can branch on it.
    /// </summary>
    public static bool CheckWithReport(bool condition, string name) {
        if (!condition) {
            FileLogger.Info(StringResolver.Resolve(539596595) + name + StringResolver.Resolve(539596560), null);
        }
        return condition;
    }
    /// <summary>
    /// Follows the same reporting pattern as CheckWithReport, but for a null reference; it returns
    /// true when the value is non-null.
    /// </summary>
    public static bool IsPresent(object value, string name) {
        bool missing = value == null;
        if (missing) {
            FileLogger.Info(StringResolver.Resolve(539596552) + name + StringResolver.Resolve(539596560), null);
        }
        return !missing;
    }
    /// <summary>
    /// Returns true whatever the condition is, and logs nothing.
    /// </summary>
    public static bool AlwaysTrue(bool condition, string name) {
        return true;
    }
    /// <summary>
    /// A false condition throws abj with the name appended to a resolved prefix, so whenever this
    /// returns, it returns true.
    /// </summary>
    public static bool RequireTrue(bool condition, string name) {
        if (!condition) {
            throw new abj(StringResolver.Resolve(539596638) + name);
        }
        return true;
    }
}
internal static class EnumerableExtensions {
    /// <summary>
    /// Copies each element of an untyped sequence that is a TResult into a new list, in enumeration
    /// order; null elements are skipped because the type test fails on null.
    /// </summary>
    public static System.Collections.Generic.List<TResult> OfTypeToList<TResult>(this System.Collections.IEnumerable source) {
        if (source == null) {
            throw new System.ArgumentNullException(StringResolver.Resolve(539580525));
        }
        System.Collections.IEnumerator enumerator = source.GetEnumerator();
        System.Collections.Generic.List<TResult> result = new System.Collections.Generic.List<TResult>();
        while (enumerator.MoveNext()) {
            object current = enumerator.Current;
            if (current is TResult) {
                result.Add((TResult)current);
            }
        }
        return result;
    }
    /// <summary>
    /// Appends items whose key is not yet in target and not among items already added; duplicates
    /// already inside target are left alone. Example: target keys {1,2} and item keys 2,3,3 add one
    /// item, the first one with key 3.
    /// </summary>
    public static void MergeDistinctBy<T, TKey>(System.Collections.Generic.List<T> target, System.Collections.Generic.IEnumerable<T> items, System.Func<T, TKey> keySelector) {
        System.Collections.Generic.HashSet<TKey> keys = new System.Collections.Generic.HashSet<TKey>();
        foreach (T existing in target) {
            keys.Add(keySelector.Invoke(existing));
        }
        foreach (T item in items) {
            if (keys.Add(keySelector.Invoke(item))) {
                target.Add(item);
            }
        }
    }
    /// <summary>
    /// Works like MergeDistinctBy, but two items count as duplicates only when both keys match
    /// together, because the pair is the set key.
    /// </summary>
    public static void MergeDistinctByTwoKeys<T, TKey1, TKey2>(System.Collections.Generic.List<T> target, System.Collections.Generic.IEnumerable<T> items, System.Func<T, TKey1> firstKeySelector, System.Func<T, TKey2> secondKeySelector) {
        System.Collections.Generic.HashSet<System.ValueTuple<TKey1, TKey2>> keys = new System.Collections.Generic.HashSet<System.ValueTuple<TKey1, TKey2>>();
        foreach (T existing in target) {
            keys.Add(new System.ValueTuple<TKey1, TKey2>(firstKeySelector.Invoke(existing), secondKeySelector.Invoke(existing)));
        }
        foreach (T item in items) {
            if (keys.Add(new System.ValueTuple<TKey1, TKey2>(firstKeySelector.Invoke(item), secondKeySelector.Invoke(item)))) {
                target.Add(item);
            }
        }
    }
}
/// <summary>
/// Drains a shared blocking queue on one thread. Each InvocationRecord becomes a log line built
/// from its class, its method, a camel-cased name, the JSON arguments and an async marker.
/// </summary>
internal sealed class OutboundMessagePump {
    private System.Threading.CancellationToken cancellationToken;
    private System.Collections.Concurrent.BlockingCollection<InvocationRecord> queue;
    private System.Action<string> log;
    private System.Action<string, System.Exception> logError;
    public OutboundMessagePump(System.Threading.CancellationToken cancellationToken, System.Collections.Concurrent.BlockingCollection<InvocationRecord> queue, System.Action<string> log, System.Action<string, System.Exception> logError) {
        this.cancellationToken = cancellationToken;
        this.queue = queue;
        this.log = log;
        this.logError = logError;
    }
    public void ProcessQueue() {
        System.Threading.Thread.CurrentThread.Name = StringResolver.Resolve(539507933);
        while (true) {
            try {
                // Blocks until a record arrives; a cancellation during the wait makes Take throw
                // OperationCanceledException, which ends the loop below.
                InvocationRecord record = queue.Take(cancellationToken);
                // A record taken just as cancellation lands is dropped, not logged.
                if (cancellationToken.IsCancellationRequested) {
                    break;
                }
                // Camel-case property names and the two converters shape the argument JSON.
                string arguments = Newtonsoft.Json.JsonConvert.SerializeObject(record.Arguments, new Newtonsoft.Json.JsonSerializerSettings() {ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(), MaxDepth = 128, Converters = new System.Collections.Generic.List<Newtonsoft.Json.JsonConverter>() {new HlReader(), new NullableHlParser()}});
                string methodName = NameSanitizer.ToCamelCaseSegment(record.Method.Name, true);
                string message = string.Concat(
                    StringResolver.Resolve(539507775),
                    record.ClassName,
                    StringResolver.Resolve(539507736),
                    record.MethodName,
                    StringResolver.Resolve(539561653),
                    methodName,
                    StringResolver.Resolve(539507717),
                    arguments,
                    StringResolver.Resolve(539507820),
                    record.IsAsync ? StringResolver.Resolve(539584584) : StringResolver.Resolve(539586493),
                    StringResolver.Resolve(539592916));
                log.Invoke(message);
            } catch (System.OperationCanceledException) {
                break;
            } catch (System.Exception ex) {
                logError.Invoke(StringResolver.Resolve(539507810), ex);
            }
        }
    }
}
/// <summary>
/// Pairs two SpatialNode2 references; the constructor stores both as given, without checks.
/// </summary>
[Version((byte)2)]
[BinaryTag((byte)0)]
internal sealed class WuPair {
    public SpatialNode2 Primary;
    public SpatialNode2 Secondary;
    public WuPair(SpatialNode2 primary, SpatialNode2 secondary) {
        Primary = primary;
        Secondary = secondary;
    }
}

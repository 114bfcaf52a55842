using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using EntryDialogs;

internal sealed partial class RetryPolicy
{
    [StructLayout(LayoutKind.Auto)]
    private partial struct RetryStateMachine<T> : IAsyncStateMachine
    {
        public int State;

        public AsyncTaskMethodBuilder<T> Builder;

        public Func<Task<T>> Operation;

        public RetryPolicy Owner;

        private int _attempt;

        private TaskAwaiter<T> _operationAwaiter;

        private TaskAwaiter _delayAwaiter;

        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
            Builder.SetStateMachine(stateMachine);
        }
    }

    private int _baseDelayMilliseconds;
    private int _maxRetries;
    private readonly Random _random = new Random();

    public RetryPolicy(int baseDelayMilliseconds = 1000, int maxRetries = 3)
    {
        _baseDelayMilliseconds = baseDelayMilliseconds;
        _maxRetries = maxRetries;
    }

    [AsyncStateMachine(typeof(RetryStateMachine<>))]
    public Task<T> ExecuteAsync<T>(Func<Task<T>> operation)
    {
        RetryStateMachine<T> stateMachine = default(RetryStateMachine<T>);
        stateMachine.Builder = AsyncTaskMethodBuilder<T>.Create();
        stateMachine.Owner = this;
        stateMachine.Operation = operation;
        // State -1 marks a machine that has not run yet. Start runs it synchronously until the
        // first await that is not complete.
        stateMachine.State = -1;
        stateMachine.Builder.Start(ref stateMachine);
        return stateMachine.Builder.Task;
    }

    private static bool IsTransient(ApiException3 exception)
    {
        int statusCode = exception.GetStatusCode();
        // Only 429, 503 and 504 count as transient. Every other status code is treated as final.
        if (statusCode == 429 || statusCode == 503 || statusCode == 504)
        {
            return true;
        }
        return false;
    }
}

public class RangeXmlWriter : ScalableViewport
{
    [SpecialName]
    public override string GetXmlName()
    {
        return StringTable.Get(1874089018);
    }

    public override XElement ToXml(Vector32 vector)
    {
        XElement element = base.ToXml(vector);
        // The scale attribute is written only when Scale is not 1.
        if (Scale != 1)
        {
            element.SetAttributeValue(StringTable.Get(1874088958), Scale);
        }
        element.SetAttributeValue(StringTable.Get(1874088888), IsEnabled.ToString());
        XName minName = StringTable.Get(1874088875);
        string pointFormat = StringTable.Get(1874088799);
        // Invariant culture keeps '.' as the decimal separator whatever the user's locale is, so
        // the XML reads the same on every machine.
        string minU = CropBox.Min.U.ToString(StringTable.Get(1874089025), CultureInfo.InvariantCulture);
        string minV = CropBox.Min.V.ToString(StringTable.Get(1874089025), CultureInfo.InvariantCulture);
        // Min and max are each written as one attribute, built from the same point format string.
        element.SetAttributeValue(minName, string.Format(pointFormat, minU, minV));
        XName maxName = StringTable.Get(1874088785);
        string maxFormat = StringTable.Get(1874088799);
        string maxU = CropBox.Max.U.ToString(StringTable.Get(1874089025), CultureInfo.InvariantCulture);
        string maxV = CropBox.Max.V.ToString(StringTable.Get(1874089025), CultureInfo.InvariantCulture);
        element.SetAttributeValue(maxName, string.Format(maxFormat, maxU, maxV));
        return element;
    }
}


internal sealed class DefaultRegistry : ValidatorBase<TraceRecord>
{
}




internal static class CollectionExtensions3
{
    public static List<TResult> ToTypedList<TResult>(this IEnumerable source)
    {
        if (source == null)
        {
            // A null source throws at once rather than on first enumeration.
            throw new ArgumentNullException(StringTable.Get(1874080024), StringTable.Get(1874080013));
        }
        IEnumerator enumerator = source.GetEnumerator();
        List<TResult> result = new List<TResult>();
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            // Elements that are not TResult are dropped without error. A null element fails the
            // 'is' test, so nulls never reach the result.
            if (current is TResult)
            {
                TResult item = (TResult)current;
                result.Add(item);
            }
        }
        return result;
    }

    public static void AddDistinctBy<T, TKey>(List<T> target, IEnumerable<T> items, Func<T, TKey> keySelector)
    {
        HashSet<TKey> keys = new HashSet<TKey>();
        // Keys from items already in target are seeded first, so an incoming item that matches an
        // existing one is skipped. Within items, the first occurrence of a key wins and order is
        // kept.
        foreach (T existing in target)
        {
            keys.Add(keySelector(existing));
        }
        foreach (T item in items)
        {
            if (keys.Add(keySelector(item)))
            {
                target.Add(item);
            }
        }
    }

    public static void AddDistinctBy<T, TKey1, TKey2>(List<T> target, IEnumerable<T> items, Func<T, TKey1> firstKeySelector, Func<T, TKey2> secondKeySelector)
    {
        // The two keys are combined into a tuple, so an item is skipped only when both keys match
        // together.
        HashSet<ValueTuple<TKey1, TKey2>> keys = new HashSet<ValueTuple<TKey1, TKey2>>();
        foreach (T existing in target)
        {
            keys.Add(new ValueTuple<TKey1, TKey2>(firstKeySelector(existing), secondKeySelector(existing)));
        }
        foreach (T item in items)
        {
            if (keys.Add(new ValueTuple<TKey1, TKey2>(firstKeySelector(item), secondKeySelector(item))))
            {
                target.Add(item);
            }
        }
    }
}

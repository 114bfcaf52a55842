/*
 * Bundles several exceptions into one thrown exception and keeps them as a read-only list, which
 * every constructor fills through SetInnerExceptions. Message joins each inner message on its own
 * line, and ToString does the same with each inner exception's full text. GetGroupedMessage drops
 * blank messages and folds repeated ones into a single line that carries the count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class CompositeException : Exception
{
    private IReadOnlyList<Exception> innerExceptions;

    public CompositeException()
    {
        SetInnerExceptions(new List<Exception>());
    }

    public CompositeException(List<Exception> exceptions)
    {
        SetInnerExceptions(exceptions);
    }

    public CompositeException(Exception exception)
    {
        SetInnerExceptions(new List<Exception> { exception });
    }

    public IReadOnlyList<Exception> GetInnerExceptions()
    {
        return innerExceptions;
    }

    /// <summary>
    /// Stores the reference as given, so later changes to a passed List are visible here.
    /// </summary>
    public void SetInnerExceptions(IReadOnlyList<Exception> exceptions)
    {
        innerExceptions = exceptions;
    }

    public override string ToString()
    {
        return string.Join(Environment.NewLine, GetInnerExceptions().Select((Exception exception) => exception.ToString()));
    }

    public override string Message
    {
        get
        {
            return string.Join(Environment.NewLine, GetInnerExceptions().Select((Exception exception) => exception.Message));
        }
    }

    public string GetGroupedMessage()
    {
        // Example: messages A, A, B and one blank give a formatted line for A with count 2, then B
        // as is; groups keep the order in which each message first appears.
        return string.Join(Environment.NewLine, GetInnerExceptions().Select((Exception exception) => exception.Message).Where((string message) => !string.IsNullOrWhiteSpace(message)).GroupBy((string message) => message).Select((IGrouping<string, string> group) => group.Count() <= 1 ? group.Key : string.Format(StringTable.qlt(-1170373530), group.Key, group.Count())));
    }
}

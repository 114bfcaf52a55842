/*
 * Bundles several exceptions into one, holding them as a read-only list and joining their text
 * line by line for ToString and Message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ExceptionGroup : Exception
{
    private IReadOnlyList<Exception> exceptions;

    public ExceptionGroup() { SetInnerExceptions(new List<Exception>()); }
    /// <summary>
    /// Stores the given list itself, so later changes to it show through.
    /// </summary>
    public ExceptionGroup(List<Exception> e) { SetInnerExceptions(e); }
    public ExceptionGroup(Exception e) { SetInnerExceptions(new List<Exception>() { e }); }

    public IReadOnlyList<Exception> GetInnerExceptions() => exceptions;
    public void SetInnerExceptions(IReadOnlyList<Exception> e) { exceptions = e; }

    public override string ToString() => string.Join(Environment.NewLine, GetInnerExceptions().Select(e => e.ToString()));

    public override string Message => string.Join(Environment.NewLine, GetInnerExceptions().Select(e => e.Message));

    /// <summary>
    /// Drops blank messages and merges duplicates, formatting each repeated message together with
    /// its count.
    /// </summary>
    public string GetDistinctMessages() => string.Join(Environment.NewLine, GetInnerExceptions().Select(e => e.Message).Where(e => !string.IsNullOrWhiteSpace(e)).GroupBy(e => e).Select(e => (e.Count() > 1) ? string.Format(StringTable.kjf(1874117270), e.Key, e.Count()) : e.Key));
}

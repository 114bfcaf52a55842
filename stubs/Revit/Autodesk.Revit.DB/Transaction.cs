// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.DB
{
/// <summary>A change of the model that is committed or rolled back as a whole.</summary>
public class Transaction : IDisposable
{
    private TransactionStatus status = TransactionStatus.Uninitialized;

    public Transaction(Document document, string name)
    {
        Document = document;
    }

    public Document Document { get; }

    /// <summary>As in Revit, no transaction starts in a read-only document.</summary>
    public TransactionStatus Start()
    {
        if (Document.IsReadOnly)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document is read-only: no transaction can be started.");
        }
        if (status == TransactionStatus.Started)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has already been started.");
        }
        status = TransactionStatus.Started;
        return status;
    }

    public TransactionStatus Commit() => End(TransactionStatus.Committed);

    public TransactionStatus RollBack() => End(TransactionStatus.RolledBack);

    private TransactionStatus End(TransactionStatus end)
    {
        if (status != TransactionStatus.Started)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
        }
        status = end;
        return status;
    }

    /// <summary>A transaction still open when disposed is rolled back.</summary>
    public void Dispose()
    {
        if (status == TransactionStatus.Started)
        {
            status = TransactionStatus.RolledBack;
        }
    }
}
}

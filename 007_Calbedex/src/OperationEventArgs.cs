using System;
using System.Collections.Generic;

public sealed class OperationEventArgs : EventArgs
{
    public bool IsSuccess;
    public bool IsCancelled;
    public AccessItem Result;
    public string Message;
}

internal sealed class ProjectBatchRequest : EntityBase<BatchResult>
{
    public long ProjectID;
}


using System;
using System.Collections.Generic;

internal sealed class ProjectHistory : FileOperationResult
{
    /// <summary>
    /// Both fields are nullable, so a history with no recorded project or open time can be
    /// represented, and readers must check HasValue.
    /// </summary>
    public long? LatestProjectID;
    public DateTime? LastLogProjectOpen;
}

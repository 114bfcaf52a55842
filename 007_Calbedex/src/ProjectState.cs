using System;
using System.Collections.Generic;

internal sealed class ProjectState : FileOperationResult
{
    /// <summary>
    /// Both members are nullable, so "no project yet" is told apart from id 0 or a default date.
    /// </summary>
    public long? LatestProjectID;
    public DateTime? LastLogProjectOpen;
}

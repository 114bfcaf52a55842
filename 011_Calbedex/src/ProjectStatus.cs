using aib = FileOperationResult;
using System;

/// <summary>
/// Null fields mean no project or open time has been recorded.
/// </summary>
internal sealed class ProjectStatus : aib
{
    public long? LatestProjectID;
    public DateTime? LastLogProjectOpen;
}

/*
 * File operation result that adds a nullable latest project id and a nullable last project-open
 * time.
 */
using System;

internal sealed class ProjectStatus : FileOperationResult
{
    public long? LatestProjectID;
    public DateTime? LastLogProjectOpen;
}

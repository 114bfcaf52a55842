using System;
using System.Collections.Generic;
using Plugin_AbstractData = Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData;

/// <summary>
/// Both members are nullable; null means no project has been recorded yet.
/// </summary>
internal sealed class UserPreferences : FileOperationResult
{
    public long? LatestProjectID;
    public DateTime? LastLogProjectOpen;
}

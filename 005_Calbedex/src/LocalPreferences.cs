using System;
using System.Collections.Generic;
using System.Reflection;

internal sealed class LocalPreferences : FileOperationResult
{
    /// <summary>
    /// Both values are nullable because there may be no project opened yet.
    /// </summary>
    public long? LatestProjectID;
    public DateTime? LastLogProjectOpen;
}

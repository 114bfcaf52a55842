using System;
using System.Collections.Generic;
using Plugin_AbstractData = Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData;

public sealed class ProjectDataRecord : Plugin_AbstractData
{
    public bool IsPublished;
    public bool IsArchived;
}

using System;
using System.Collections.Generic;
using Plugin_AbstractData = Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData;

internal sealed class ProjectContext : FileOperationResult
{
    public UserAccount Project;
}

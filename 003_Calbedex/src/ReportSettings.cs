using System;
using System.Collections.Generic;
using System.Reflection;
using Calbedex.Plugins.Core.Shared.Models;

internal sealed class ReportSettings
{
    public string Name;
    public List<MemberModel> Columns;
    public bool IsVisible;
    public bool IsLocked;
    public SortingMode Sorting;
    public string Filter;
    public bool IsDefault;
    public bool IsShared;
}

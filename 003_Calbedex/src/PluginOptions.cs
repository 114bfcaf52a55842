using System;
using System.Collections.Generic;
using System.Reflection;
using Calbedex.Plugins.Core.Shared.Models;

public sealed class PluginOptions : Plugin_AbstractData
{
    public bool IsEnabled;
    public bool IsDefault;
}

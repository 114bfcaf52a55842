using System;
using System.Collections.Generic;
using System.Reflection;
using Calbedex.Plugins.Core.Shared.Models;

internal sealed class Margins
{
    public double Left;
    public double Top;
    public double Right;
    public double Bottom;
}

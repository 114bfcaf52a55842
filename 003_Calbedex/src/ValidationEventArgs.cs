using System;
using System.Collections.Generic;
using System.Reflection;
using Calbedex.Plugins.Core.Shared.Models;

internal sealed class ValidationEventArgs : EventArgs
{
    public bool IsValid;
    public bool IsChanged;
}

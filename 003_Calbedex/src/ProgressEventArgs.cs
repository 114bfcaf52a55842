using System;
using System.Collections.Generic;
using System.Reflection;
using Calbedex.Plugins.Core.Shared.Models;

internal sealed class ProgressEventArgs : EventArgs
{
    public bool IsComplete;
    public bool IsCancelled;
    public ProgressResult Result;
    public string Message;
}

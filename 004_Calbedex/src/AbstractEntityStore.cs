using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal abstract class AbstractEntityStore
{
    /// <summary>
    /// The new() constraint lets Create build an empty record before Load fills it by ref.
    /// </summary>
    public abstract void Save<T>(IKeyValueStore store) where T : class, IRecordBase<T>, new();
    public abstract T Create<T>() where T : class, IRecordBase<T>, new();
    public abstract void Load<T>(ref T item) where T : class, IRecordBase<T>, new();
}

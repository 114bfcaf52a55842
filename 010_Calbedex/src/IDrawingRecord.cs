using System;
using System.Collections.Generic;

/// <summary>
/// Through IProjectReference, every drawing record also provides GetProjectId.
/// </summary>
public interface IDrawingRecord : IProjectReference
{
    string GetTitle();

    DateTime? GetUpdatedAt();

    Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString GetKeyValue();
}

using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping
{
    /// <summary>
    /// Unresolved is the default (0), so a state that is never set reads as unresolved.
    /// </summary>
    public enum FileMappingState
    {
        Unresolved,
        MappedToExisting,
        New,
        Overwrite,
        AutoMapped
    }
}

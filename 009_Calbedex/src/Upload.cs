/*
 * Supplies a label provider whose XML name and root name are both fetched from the string table by
 * numeric key.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

#region Src


#endregion Src

#region Core

#region ServerErrorHandler

#endregion

#region ExportResult2


#endregion

#region PluginInfo

internal sealed class PluginInfo : LabelProvider3
{
    public override string GetXmlName()
    {
        // Looks the name up on every call, since this class stores no field.
        return StringTable.Get(1874089244);
    }

    public override string GetRootName()
    {
        return StringTable.Get(1874089224);
    }
}

#endregion

#endregion Core

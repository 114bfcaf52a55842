using System;
using System.Collections.Generic;

public sealed class RoomExportData : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData
{
    public bool IncludeRooms;
    public bool IncludeAreas;
}

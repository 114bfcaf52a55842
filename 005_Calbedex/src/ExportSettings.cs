/// <summary>
/// Plugin data carrying two switches for including rooms and levels, both false by default.
/// </summary>
public sealed class ExportSettings : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData
{
    public bool IncludeRooms;
    public bool IncludeLevels;
}

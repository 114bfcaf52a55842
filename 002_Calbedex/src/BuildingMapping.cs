/*
 * Converts between DropdownEntryModel and two building view types, sw.ViewBuilding and
 * CadModelClient.ViewBuilding. ToRecord fills an entry from either type, and ToViewBuilding or
 * ToClientBuilding builds one back. Each direction uses the same pairing: BuildingID to ordinal,
 * BaseID to level, Name to Name, CachePath to description and Tag to tooltip. Every method returns
 * null for a null input instead of throwing.
 */
using Autodesk.Revit.DB;

internal static class BuildingMapping
{
    public static DropdownEntryModel ToRecord(this sw.ViewBuilding building)
    {
        if (building == null)
        {
            return null;
        }

        DropdownEntryModel result = new DropdownEntryModel();
        // The entry has no building-specific fields, so the building's ID, base, cache path and
        // tag go into its generic ordinal, level, description and tooltip slots.
        result.SetOrdinal(building.BuildingID);
        result.SetLevel(building.BaseID);
        result.Name = building.Name;
        result.SetDescription(building.CachePath);
        result.SetTooltip(building.Tag);
        return result;
    }

    /// <summary>
    /// Uses the same field-to-slot pairing as the sw overload, so entries look the same whichever
    /// building type they came from.
    /// </summary>
    public static DropdownEntryModel ToRecord(this App.Cad.Api.CadModelClient.ViewBuilding building)
    {
        if (building == null)
        {
            return null;
        }

        DropdownEntryModel result = new DropdownEntryModel();
        result.SetOrdinal(building.BuildingID);
        result.SetLevel(building.BaseID);
        result.Name = building.Name;
        result.SetDescription(building.CachePath);
        result.SetTooltip(building.Tag);
        return result;
    }

    /// <summary>
    /// Reads back the slots that ToRecord writes, so the reverse conversion relies on that pairing
    /// staying the same.
    /// </summary>
    public static sw.ViewBuilding ToViewBuilding(this DropdownEntryModel entry)
    {
        if (entry == null)
        {
            return null;
        }

        sw.ViewBuilding viewBuilding = new sw.ViewBuilding();
        viewBuilding.BuildingID = entry.GetOrdinal();
        viewBuilding.BaseID = entry.GetLevel();
        viewBuilding.Name = entry.Name;
        viewBuilding.CachePath = entry.GetDescription();
        viewBuilding.Tag = entry.GetTooltip();
        return viewBuilding;
    }

    /// <summary>
    /// Mirrors ToViewBuilding but builds the client type, reading the same entry slots.
    /// </summary>
    public static App.Cad.Api.CadModelClient.ViewBuilding ToClientBuilding(this DropdownEntryModel entry)
    {
        if (entry == null)
        {
            return null;
        }

        App.Cad.Api.CadModelClient.ViewBuilding result = new App.Cad.Api.CadModelClient.ViewBuilding();
        result.BuildingID = entry.GetOrdinal();
        result.BaseID = entry.GetLevel();
        result.Name = entry.Name;
        result.CachePath = entry.GetDescription();
        result.Tag = entry.GetTooltip();
        return result;
    }
}

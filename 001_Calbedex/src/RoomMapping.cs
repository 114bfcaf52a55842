/*
 * Extension methods convert rooms between CadModelClient.ViewRoom and NamedItem. The name maps
 * directly, UniqueID goes through SetDescription and comes back through GetDescription, and null
 * input returns null.
 */
using App.Assets.Columns;

internal static class RoomMapping
{
    public static NamedItem ToRoomRecord(this CadModelClient.ViewRoom binView)
    {
        if (binView == null)
            return null;
        NamedItem item = new NamedItem
        {
            Name = binView.Name
        };
        item.SetDescription(binView.UniqueID);
        return item;
    }

    public static CadModelClient.ViewRoom ToViewRoom(this NamedItem modelView)
    {
        if (modelView == null)
            return null;
        return new CadModelClient.ViewRoom()
        {
            Name = modelView.Name,
            UniqueID = modelView.GetDescription()
        };
    }
}

/*
 * Holds an access level and reports active mode, which is true only for Write or Admin.
 */
using Calbedex.Plugins.Core.Shared.Models;

public sealed class ModeData : Plugin_AbstractData
{
    private AccessLevel mode;

    public AccessLevel GetMode()
    {
        return mode;
    }

    public void SetMode(AccessLevel value)
    {
        mode = value;
    }

    public bool IsActiveMode()
    {
        if (GetMode() == AccessLevel.Write)
        {
            return true;
        }
        return GetMode() == AccessLevel.Admin;
    }
}

using Calbedex.Plugins.Core.Shared.Models;

public sealed class ModeData : Plugin_AbstractData
{
    private ViewCategory mode;

    public ViewCategory GetMode()
    {
        return mode;
    }

    public void SetMode(ViewCategory value)
    {
        mode = value;
    }

    public bool IsActiveMode()
    {
        if (GetMode() == ViewCategory.Standard)
        {
            return true;
        }
        return GetMode() == ViewCategory.Extended;
    }
}

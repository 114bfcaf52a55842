/// <summary>
/// Holds one access level for a plugin data object and reports it editable only when that level is
/// Write or Admin.
/// </summary>
public sealed class AccessData : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData
{
    private AccessLevel _access;

    public AccessLevel GetAccess()
    {
        return _access;
    }

    public void SetAccess(AccessLevel access)
    {
        _access = access;
    }

    public bool IsEditable()
    {
        return GetAccess() == AccessLevel.Write || GetAccess() == AccessLevel.Admin;
    }
}

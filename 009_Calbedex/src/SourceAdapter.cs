/// <summary>
/// Keeps the host set by NavigateTo until GoBack clears it; CreateResult builds a
/// ProjectFileService from that host, or returns null without a host or source key.
/// </summary>
internal sealed class SourceAdapter : IViewNavigator
{
    private IViewHost? _host;

    public void NavigateTo(IViewHost host)
    {
        _host = host;
    }

    public void GoBack()
    {
        _host = null;
    }

    public IProjectQueryService? CreateResult()
    {
        if (_host != null)
        {
            Identifier2? id = _host.GetState().GetSource()?.Key;
            if (id.HasValue)
            {
                return new ProjectFileService(_host.GetPanel().GetApiBaseUrl(), _host.GetRootPath(), id.Value);
            }
        }

        return null;
    }
}

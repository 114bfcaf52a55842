internal sealed class ConfigurableResolver : IViewFactory
{
    private readonly bool useFallback;
    private ConfigurableResolver(bool fallback = true)
    {
        useFallback = fallback;
    }
    public static readonly ConfigurableResolver WithFallback = new ConfigurableResolver(true);
    public static readonly ConfigurableResolver WithoutFallback = new ConfigurableResolver(false);
    /// <summary>
    /// A null session gives null. Fallback loading runs only when the view cannot be written to and
    /// this instance was built with fallback.
    /// </summary>
    public IViewHost CreateView(IClientServiceHost host)
    {
        IViewHost view = AuthSession.ResolveSession(host);
        if (view == null)
        {
            return null!;
        }
        if (useFallback && !view.CanWrite())
        {
            return LoadEntry(view, host);
        }
        return view;
    }
    /// <summary>
    /// An existing valid entry is tried first. Opening a page is the second attempt. If both give
    /// null, the view is refreshed and null is returned. Otherwise the entry is removed from the
    /// view and the view is returned.
    /// </summary>
    private static IViewHost LoadEntry(IViewHost view, IClientServiceHost host)
    {
        var loader = new EntryLoader(view);
        using (MessageBoxService.GetService().GetSetting(MessageCatalog.MessageTemplate027))
        {
            UploadItem entry = loader.GetValidEntry();
            if (entry == null)
            {
                using (new DisposableGuard())
                {
                    entry = loader.OpenPage(host);
                }
            }

            if (entry == null)
            {
                FileLogger.Info(@"Model geometry was null. All attachments and mesh files from this model have been removed from the asset tree to avoid accidental exports and duplications. This model will not be able to be exported until new IFC geometry has been generated.", null);
                view.Refresh();
                return null!;
            }
            view.RemoveChild(entry);
        }

        return view;
    }
} 

using System.Collections.Generic;
using Calbedex.Plugins.Core.Collab.SharedModels.Download.Frontend;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

/// <summary>
/// Supplies the download window setup and file lookups backed by the linked file provider.
/// </summary>
internal sealed class CollabDownloadProvider : IValueSourceProvider
{
    private readonly LinkedFileProvider _context;

    /// <summary>
    /// The provider is stored as given; every lookup and the window parent handle go through it.
    /// </summary>
    public CollabDownloadProvider(LinkedFileProvider context)
    {
        _context = context;
    }

    /// <summary>
    /// Returns the underlying provider.
    /// </summary>
    public LinkedFileProvider GetClient() => this._context;

    /// <summary>
    /// Returns the parameters for the download window.
    /// </summary>
    public WebViewOptions GetValueSource()
    {
        // Sizes are in device-independent units; each minimum sits below its default, so the
        // window opens at 700 by 1100 and can shrink to 500 by 900.
        var setup = new WebViewOptions();
        setup.SetTitle(ResourceStringLoader.LookupString(1372528815));
        setup.SetWidth(700);
        setup.SetMinWidth(500);
        setup.SetHeight(1100);
        setup.SetMinHeight(900);
        setup.SetParentHandle(GetClient().GetHandle());

        var commands = new List<CommandModule>();
        commands.Add(new CollabDownloadCommands(this));

        // The options receive the list itself, so commands the provider adds on the next line also
        // appear in the window setup.
        setup.SetCommands(commands);

        GetClient().AddCommands(ref commands);

        return setup;
    }

    /// <summary>
    /// Returns the file for each id of the given path.
    /// </summary>
    public Dictionary<GuidIdentifier, OperationResult2> BuildStateMap(List<GuidIdentifier> idPath)
    {
        // Entries follow the order of the path; a repeated id throws on Add, and an empty path
        // gives an empty map.
        Dictionary<GuidIdentifier, OperationResult2> first = new Dictionary<GuidIdentifier, OperationResult2>();
        foreach (GuidIdentifier id in idPath)
        {
            OperationResult2 file = this.ResolveState(id);
            first.Add(id, file);
        }
        return first;
    }

    /// <summary>
    /// Returns the file corresponding to the given id.
    /// </summary>
    public OperationResult2 ResolveState(GuidIdentifier fileId)
    {
        // Every lookup is delegated to the provider; this class keeps no cache of its own.
        var context = this;
        var result = context._context.GetTertiaryFile(fileId);
        return result;
    }


    /// <summary>
    /// Returns the user groups.
    /// </summary>
    public Tracked<List<PluginWeb_UserGroupInfo>> GetUserGroups()
    {
        return this._context.GetUserGroups();
    }

    /// <summary>
    /// Returns the linked files.
    /// </summary>
    public Tracked<List<PluginWeb_LinkedFile>> GetLinkedFiles()
    {
        return this._context.GetLinkedFiles();
    }
}

/*
 * Adapts a CollabHost to IUserSessionProvider. The data queries pass straight to the host.
 * GetRenderOptions builds fixed window settings whose command list starts with this adapter's
 * download commands before the host receives it.
 */
using System.Collections.Generic;

using Calbedex.Plugins.Core.Collab.SharedModels.Download.Frontend;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

internal sealed class CollabDownloadAdapter : IUserSessionProvider
{
     readonly CollabHost i; 

    public CollabDownloadAdapter(CollabHost c)
    {
        i = c;
    }
    
    public CollabHost GetService()
    {
        return i;
    }
    
    public RenderOptions GetRenderOptions()
    {
        var ph = new RenderOptions();

         ph.SetName(StringTable.Get(1874122371));

         ph.SetWidth(700);
         ph.SetHeight(500);
         ph.SetLeft(1100);
         ph.SetTop(900);

         ph.SetHandle(i.GetWindowHandle());

        var ar = new List<PluginCommands>();

        ar.Add(new CollabDownloadCommands(this));
        ph.SetLayers(ar);

        // The host receives the list only after the download commands were added and after the
        // list was set as the layers.
        i.AddCommands(ref ar);

        return ph;
    }
    
    /// <summary>
    /// Calls LookupItem once per identifier. A repeated identifier makes Dictionary.Add throw
    /// ArgumentException, and a null list throws when the foreach starts.
    /// </summary>
    public Dictionary<Identifier, OperationResult2> BuildEntryMap(List<Identifier> h)
    {
        var r = new Dictionary<Identifier, OperationResult2>();

        foreach (var v in h)
        {
            var k = LookupItem(v);

            r.Add(v, k);
        }

        return r;
    }

    public OperationResult2 LookupItem(Identifier i)
    {
        // The parameter i hides the field i, so the host is reached through this.
        var c = this;
        var r = c.i;
        var v = i;
        return r.GetFileDetails(v);
    }

    public Result2<List<PluginWeb_UserGroupInfo>> GetUserGroups()
    {
        var d = this;
        return d.i.GetUserGroups();
    }

    public Result2<List<PluginWeb_LinkedFile>> GetLinkedFiles()
    {
        var c = this;
        return c.i.GetLinkedFiles();
    }
}

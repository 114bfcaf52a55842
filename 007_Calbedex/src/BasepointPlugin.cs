/*
 * Exposes basepoints to a web view. GetValueSource builds the window options and command list for
 * the basepoint selector page, and the other methods read, list, look up and hand off basepoints
 * through two injected services. Current and active basepoints come from the AppConfig service,
 * while the full list and the lookups use the upload model of the UploadControllerBase. Each
 * result is wrapped in a PluginWeb_Basepoint, and a lookup matches a stored item's Guid against
 * the web object's Id.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class BasepointPlugin : IValueSourceProvider
{
    private readonly UploadControllerBase _baseService;
    private readonly AppConfig _basepointService;

    public BasepointPlugin(UploadControllerBase baseService, AppConfig basepointService)
    {
        this._baseService = baseService;
        this._basepointService = basepointService;
    }

    /// <summary>
    /// The window is 350 by 450 with a 300 by 400 minimum and is parented to the base service's
    /// handle. The selector command goes into the list before SetCommands, and AddCommands then
    /// receives that same list by ref so the base service can extend it.
    /// </summary>
    public WebViewOptions GetValueSource()
    {
        WebViewOptions obj = new WebViewOptions();
        obj.SetTitle(ResourceStringLoader.LookupString(1372556459));
        obj.SetWidth(350);
        obj.SetHeight(450);
        obj.SetMinWidth(300);
        obj.SetMinHeight(400);
        obj.SetParentHandle(_baseService.GetHandle());
        var baseUrl = _baseService.GetTitle() + ResourceStringLoader.LookupString(1372529356);
        var data = new List<CommandModule>();
        data.Add(new BasepointSelectorCommands(this));
        // The page address is the base URL and a resource path joined by a resource separator,
        // then normalized through Uri; a malformed result makes the Uri constructor throw.
        obj.SetUrl(new Uri(string.Join(ResourceStringLoader.LookupString(1372536304), new string[] { baseUrl, ResourceStringLoader.LookupString(1372556418) })).ToString());
        obj.SetCommands(data);
        _baseService.AddCommands(ref data);
        return obj;
    }

    public PluginWeb_Basepoint GetSelectedBasepoint()
    {
        IBoundingBox basePoint = _basepointService.GetCurrentBasepoint();
        if (basePoint == null)
        {
            return null;
        }
        return new PluginWeb_Basepoint(basePoint);
    }

    public PluginWeb_Basepoint GetDefaultBasepoint()
    {
        IBoundingBox basePoint = _basepointService.GetActiveBasepoint();
        if (basePoint == null)
        {
            return null;
        }
        return new PluginWeb_Basepoint(basePoint);
    }

    public List<PluginWeb_Basepoint> GetAllBasepoints()
    {
        PluginSettings3 basePoint = null;
        List<PluginWeb_Basepoint> obj = new List<PluginWeb_Basepoint>();
        // Null entries are skipped, and every other entry is cast to IBoundingBox, so an entry
        // that does not implement it throws.
        foreach (PluginSettings3 current in _baseService.GetUploadModel().GetAllBasePoints())
        {
            basePoint = current;
            if (basePoint == null)
            {
                continue;
            }
            obj.Add(new PluginWeb_Basepoint((IBoundingBox)basePoint));
        }
        return obj;
    }

    public bool HasBasepoint(PluginWeb_Basepoint basepoint)
    {
        return FindItemByBasepoint(basepoint) != null;
    }

    public PluginSettings3 FindItemByBasepoint(PluginWeb_Basepoint basepoint)
    {
        return _baseService.GetUploadModel().GetAllBasePoints().Find(delegate (PluginSettings3 x)
        {
            PluginSettings3 current = x;
            if (current != null)
            {
                return current.Guid == basepoint.Id;
            }
            return false;
        });
    }

    public void RemoveBasepoint(PluginWeb_Basepoint basepoint)
    {
        // Logs an error and returns with no change when no stored item carries the basepoint's Id;
        // otherwise the matched item is passed to SetBasePoint.
        PluginSettings3 correspondingBasepoint = FindItemByBasepoint(basepoint);
        if (correspondingBasepoint == null)
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372556386), null);
            return;
        }
        _basepointService.SetBasePoint(correspondingBasepoint);
    }
}

/*
 * Backs a web-based basepoint picker. GetRenderOptions builds the window geometry, the page
 * address and the command list for the picker page. The other methods translate between the
 * sections of the plugin's import result and PluginWeb_Basepoint wrappers. They read and write the
 * shared TreeSelection. Select changes that selection only when a section's Guid equals the
 * requested basepoint's Id.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
internal sealed class BasepointProvider : IUserSessionProvider
{
    private readonly UploadPluginBase m_plugin;
    private readonly TreeSelection m_selection;

    public BasepointProvider(UploadPluginBase plugin, TreeSelection selection)
    {
        m_plugin = plugin;
        m_selection = selection;
    }

    public RenderOptions GetRenderOptions()
    {
        var options = new RenderOptions();
        options.SetName("Basepoints");
        options.SetWidth(350);
        options.SetLeft(450);
        options.SetHeight(300);
        options.SetTop(400);
        options.SetHandle(m_plugin.GetWindowHandle());

        // The page address is built by appending a relative path to the string returned by
        // GetSessionId.
        string url = m_plugin.GetSessionId() + "Basepoint/get-basepoint.html";

        var m_commands = new List<PluginCommands>
        {
            new BasepointSelectorCommands(this)
        };

        // The URL and a string-table suffix are concatenated and parsed through System.Uri. A
        // combined string that is not a valid absolute URI makes the constructor throw.
        options.SetDescription(new System.Uri(string.Join(string.Empty, new[] { url, StringTable.kjf(1874098762) })).ToString());
        options.SetLayers(m_commands);
        m_plugin.AddCommands(ref m_commands);

        return options;
    }
    public PluginWeb_Basepoint? GetSelected()
    {
        IDocumentItem selectedBasepoint = m_selection.GetSelectedItem();
        // Returns null when nothing is selected.
        if (selectedBasepoint is null)
        {
            return null;
        }

        return new PluginWeb_Basepoint(selectedBasepoint);
    }
    public PluginWeb_Basepoint? GetDefault()
    {
        // The default basepoint comes from the selection's matched item and may be null.
        IDocumentItem matchedBasepoint = m_selection.GetMatchedItem();
        if (matchedBasepoint is null)
        {
            return null;
        }
        return new PluginWeb_Basepoint(matchedBasepoint);
    }

    public List<PluginWeb_Basepoint> GetAll()
    {
        List<PluginWeb_Basepoint> exportLocalBasepoint = [];
        var localBasepoints = m_plugin.GetImportResult().GetSections();
        foreach (var localBasepoint in localBasepoints)
        {
            // Null sections are skipped, so the result can be shorter than the section list.
            if (localBasepoint is null) continue;

            exportLocalBasepoint.Add(new PluginWeb_Basepoint(localBasepoint));
        }

        return exportLocalBasepoint;
    }

    public bool Contains(PluginWeb_Basepoint basepoint)
    {
        return FindBasepoint(basepoint) != null;
    }
    public LinkedPluginData? FindBasepoint(PluginWeb_Basepoint basepoint)
    {
        // List.Find returns the first section whose Guid equals the basepoint's Id, or null when
        // none does. The item != null test keeps null entries from being dereferenced.
        return m_plugin.GetImportResult().GetSections().Find((LinkedPluginData item) => item != null && item.Guid == basepoint.Id);
    }
    public void Select(PluginWeb_Basepoint basepoint)
    {
        var validBasepoint = FindBasepoint(basepoint);
        // An unknown basepoint is logged and ignored, and the current selection stays unchanged.
        if (validBasepoint is null)
        {
            FileLogger.Error("Invalid Basepoint Selected", null);
            return;
        }

        m_selection.SetItem(validBasepoint);
    }
}

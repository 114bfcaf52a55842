/*
 * Contract through which a plugin reads the host's name, version, info, user language and install
 * path and the project settings, navigates by project id or URL, and hears StatusChanged events.
 */
using Calbedex.Plugins.Core.RPC;
using System;
using System.Collections.Generic;

public interface IPluginContext
{
    event EventHandler<EventArgs> StatusChanged;
    string GetHostVersion();
    XmlValueValidator GetHostInfo();
    string GetHostName();
    string GetUserLanguage();
    string GetInstallPath();
    /// <summary>
    /// isNew is an out parameter, so the call always assigns it along with returning the list.
    /// </summary>
    List<KeyValuePair<string, PluginProjectSetting>> GetProjectSettings(out bool isNew);
    void NavigateTo(int projectId);
    void NavigateTo(string url);
}

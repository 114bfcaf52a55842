/*
 * Exposes the plugin title, description, subtitle, version and enabled or visible state, and looks
 * up sections, groups, subsections and value lists by string key.
 */
using System.Collections.Generic;

internal interface IPluginSettings
{
    string GetTitle();
    string GetDescription();
    string GetSubtitle();
    string GetVersion();
    bool IsEnabled();
    bool IsVisible();
    ModelInfo GetSection(string key);
    ModelInfo GetGroup(string key);
    ModelInfo GetSubsection(string key);
    bool HasKey(string key);
    List<string> GetValues(string key);
}

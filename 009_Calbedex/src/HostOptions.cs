using System;

/// <summary>
/// Flags a tool sets on itself (WebViewPluginBase.AddOptions) and its parts check.
/// </summary>
[Flags]
public enum HostOptions
{
    None = 0,
    HasMetaModels = 1
}

/// <summary>
/// Plugin settings data with enabled and debug switches.
/// </summary>
public sealed class PluginOptions : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData
{
  public bool IsEnabled;

  public bool IsDebug;
}

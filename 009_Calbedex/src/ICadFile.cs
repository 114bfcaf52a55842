using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface ICadFile
{
    string NativeCadName { get; }
    string Title { get; }
    string FileName { get; }
    string NativeFileGuid { get; }
    PluginWeb_Property GetPropertyIfExists(Identifier2 propertyId);
}


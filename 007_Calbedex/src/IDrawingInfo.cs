/// <summary>
/// Read-only identity of a drawing (native CAD name, title, file name, native GUID) with a property
/// lookup by ID.
/// </summary>
internal interface IDrawingInfo {
    string NativeCadName { get; }
    string Title { get; }
    string FileName { get; }
    string NativeFileGuid { get; }

    Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property GetPropertyIfExists(EntityId propertyId);
}

/*
 * Read-only facts about a model file, such as names, title and native guid, plus a property lookup
 * by id.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IModelFile
{
    string NativeCadName { get; }
    string Title { get; }
    string FileName { get; }
    string NativeFileGuid { get; }
    PluginWeb_Property GetPropertyIfExists(EntityId propertyId);
}

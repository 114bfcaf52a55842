/*
 * Declares the contracts the export and upload path works through. They cover applying changes to
 * a column sink, custom buttons, converting items into an export result, exporting files, file and
 * property mappings, uploading whole files or chunks, building reports, and writing Revit rooms
 * with their outlines and links. Each is an interface only, so the behaviour comes from the
 * classes that implement it.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB.Architecture;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IChangeApplier
{
    void Apply(IColumnSink sink, UploadControllerBase controller, List<PluginPropertyHandler> handlers);
}

internal interface ICustomButtonProvider
{
    PluginWeb_CustomButton GetCustomButton();

    void HandleCustomButton(UploadControllerBase controller, List<string> values);
}

internal interface IModelConverter
{
    ExportResult ConvertItems(List<ItemBundle> items);

    LookupStatus LookupItems(List<long> ids);
}

internal interface IFileExporter
{
    void ExportFiles(List<string> files, PluginWeb_UploadExportSettings settings);

    bool CustomWindow(string title, List<string> files);
}

internal interface IFileMappingProvider
{
    List<PluginWeb_FileMappingData> GetFileMappings(UploadState2 state);

    BoxRevision ConvertMapping(PluginWeb_FileMappingData mapping);

    BoxPropertyDropdown CreatePropertyDropdown(ReferenceRegistry registry, DropdownContext context, string name, long? selectedId, List<IProjectSettings> settings);
}

internal interface IPropertyMapper2
{
    List<PluginWeb_File> GetMappingFiles();

    List<KeyValueRpc_IdString> GetSourceProperties();

    List<KeyValueRpc_IdString> GetTargetProperties();

    List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> files, string property, EntityId id);

    List<KeyValueRpc_IdString> GetSavedMappings();

    List<KeyValueRpc_IdString> GetSavedUserInputMappings();

    /// <summary>
    /// Returns a bool rather than throwing, so callers check the result.
    /// </summary>
    bool RevertMappingToInitialState();
}

internal interface IFileUploader
{
    void UploadFile(byte[] data, string fileName, string folder, string contentType);

    /// <summary>
    /// UploadFileChunk takes an offset and the total length, so a file can be sent in parts. For
    /// example, a 10000-byte file sent in 4096-byte pieces would use offsets 0, 4096 and 8192, each
    /// with totalLength 10000.
    /// </summary>
    void UploadFileChunk(byte[] data, string fileName, string folder, long offset, long totalLength, string contentType);
}

internal interface IResultBuilder
{
    ExportReport Build(UploadItem item, List<DataRecord> records);
}

public interface IRevitRoomExporter
{
    double GetTotalArea();

    string GetRoomName();

    Dictionary<string, object> GetProperties();

    void SetProperty(string name, string value);

    NameValuePair AddRoom(string name, double area);

    /// <summary>
    /// Two WriteRoomRecord overloads exist: this one takes a Revit Room with height, elevation and
    /// slots, and the next takes outlines as lists of 2D points with no Room.
    /// </summary>
    void WriteRoomRecord(Room room, string name, List<NameValuePair> values, List<ParameterSpec> parameters, List<SlotHolder> slots, double area, double height, double elevation);

    void WriteRoomRecord(string name, List<NameValuePair> values, List<ParameterSpec> parameters, List<List<Vector2>> outlines, double area);

    /// <summary>
    /// WriteLinks likewise has an outline form and a form that takes a key and an id.
    /// </summary>
    void WriteLinks(string name, List<ParameterSpec> parameters, List<List<Vector2>> outlines, double elevation);

    void WriteLinks(string name, string key, long id, double elevation, List<ParameterSpec> parameters, List<SlotHolder> slots);

    RevitRoomBuilder GetPrimaryBuilder();

    RevitRoomBuilder GetSecondaryBuilder();

    void SetOutputPath(string path);
}

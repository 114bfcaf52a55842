/*
 * Declares shared data shapes with no behaviour of their own: enums for message-box buttons,
 * source formats, image fitting and content kinds, plus field-only containers for service
 * endpoints, export jobs and image bundles. It also declares the export service contract, which
 * uploads item bundles for a building, applies export options to a package and rolls back earlier
 * uploads by their ids.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;

public enum MessageButtons
{
    OK = 0,
    OKCancel = 1,
    /// <summary>
    /// Values skip 2, so these members do not form a dense range.
    /// </summary>
    YesNoCancel = 3,
    YesNo = 4,
}

public enum SourceFormat
{
    Revit = 1,
    DWG = 2,
    Image = 3,
    IFC = 4,
    Paper = 5,
    ArchiCAD = 6,
    Navisworks = 7,
    Tekla = 8,
    PropertyAddon = 9,
    LandXML = 10,
    CalbedexBIM = 11
}

public struct ServiceEndpoint
{
    public Action<string, Exception> OnError;
    public bool? UseSecure;
    public Uri Address;
}

internal enum ImageFitMode : int
{
    Letterbox = 0,
    Fill = 1,
    Fixed = 2
}

public enum ContentKind
{
    Invalid = 0,
    PointCloud = 1,
    Image360 = 2,
    Image2D = 3
}

sealed class ExportJob
{
    public string SourceName;
    public string TargetName;
    public string OutputPath;
    public SheetBounds Bounds;
    public NamedStringList Settings;
}

sealed class ImageBundle
{
    public List<MappingEntry> Images;
    public byte[] ImageData;
    public LocationImageTypeEnum ImageType;
    public string ImageName;
    public string ImagePath;
}

internal interface IExportService
{
    LayoutResult UploadBundles(List<ItemBundle> bundles, int buildingId, int buildingBaseId);

    void ApplyExportOptions(ExportPackage package, PluginFileBase file, List<PluginDataItem> items);

    IndexResult Rollback(List<int> uploadIds);
}

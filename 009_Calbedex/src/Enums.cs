using System;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;

public enum ViewCategory
{
    Drawing = 0,
    FloorPlan = 1,
    CeilingPlan = 2,
    EngineeringPlan = 3,
    AreaPlan = 4,
    Elevation = 5,
    Section = 20,
    Detail = 21,
    Sheet = 30,
    Document = 40,
}

internal enum CadApplication
{
    Revit = 1,
    ArchiCAD = 2,
    Navisworks = 3,
    Tekla = 4,
}

internal enum ImageFitMode
{
    Letterbox = 0,
    Fill = 1,
    Fixed = 2,
}

[GeneratedCode("NJsonSchema", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal enum BuildRole
{
    [EnumMember(Value = "Build_Admin")]
    Build_Admin = 0,
    [EnumMember(Value = "Build_Service")]
    Build_Service = 1,
}

internal enum PivotMode
{
    Origin = 0,
    Center = 1,
    CenterIfNeeded = 2,
    OriginNoTranslate = 3,
}

public enum PluginFeature
{
    Unknown = 0,
    Comments = 1,
    Upload = 2,
    ClashDetection = 3,
    ModelSelection = 4,
    ModelValidation = 5,
    Collab = 6,
}

public enum SaveStatus
{
    ReadyForUpload = 0,
    UnsavedChanges = 1,
    NotSaved = 2,
}

public enum ModelType
{
    None = 0,
    View = 1,
    Drawing = 2,
    Model = 3,
    IFC = 4,
}

public enum MessageButtons
{
    OK = 0,
    OKCancel = 1,
    YesNoCancel = 3,
    YesNo = 4,
}

public enum MessageIcon
{
    None = 0,
    Error = 16,
    Hand = 16,
    Stop = 16,
    Question = 32,
    Exclamation = 48,
    Warning = 48,
    Asterisk = 64,
    Information = 64,
}

[Flags]
internal enum ViewOptions
{
    None = 0,
    UnScaledViews = 1,
}

internal enum HashAlgorithm
{
    MD5 = 10,
    SHA1 = 1,
    SHA256 = 2,
    SHA512 = 3,
}

public enum DeploymentEnvironment
{
    None = 0,
    Prod = 1,
    Dev = 2,
    Local = 3,
    LocalDev = 4,
    LocalProd = 5,
    DevSds = 6,
    Stage = 7,
    Regression = 8,
    Hotfix = 9,
}

public enum CaptureType
{
    Unknown = -1,
    Invalid = 0,
    PointCloud = 1,
    Image360 = 2,
    Image2D = 3,
}

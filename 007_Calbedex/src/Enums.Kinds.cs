using System.Runtime.Serialization;

public enum ScanKind
{
    Unknown = -1,
    Invalid = 0,
    PointCloud = 1,
    Image360 = 2,
    Image2D = 3
}

public enum DrawingType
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
    Document = 40
}

internal enum ObjectKind
{
    Class, Enum
}

public enum ExportKind
{
    RoomExport = 1
}

public enum DialogButtons
{
    OK = 0,
    OKCancel = 1,
    YesNoCancel = 3,
    YesNo = 4
}

public enum ViewFileType
{
    None, View, Drawing, Model, IFC
}

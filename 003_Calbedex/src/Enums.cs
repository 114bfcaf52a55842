/// <summary>
/// Values start at 1; default(ModelFormat) is 0, which is not a named format.
/// </summary>
public enum ModelFormat : int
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
    CalbedexBIM = 11,
}

/// <summary>
/// Several names share a value (16, 48, 64), so ToString on such a value may return any of its
/// aliases.
/// </summary>
public enum MessageIcon : int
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

public enum ExportStage : int
{
    NONE = 0,
    PROPERTIES = 1,
    EXPORTROOMS = 2,
    EXPORTVIEWS = 3,
    EXPORT3D = 4,
    VALIDATION_COMPLEXITY = 5,
    EXPORTSHEETS = 6,
    PACKAGING = 7,
    UPLOADING = 8,
    BOXUPLOADING = 9,
    VALIDATING = 10,
    COMPLETE = 11,
}

public enum ScanFormat : int
{
    Invalid = 0,
    PointCloud = 1,
    Image360 = 2,
    Image2D = 3,
}

/// <summary>
/// Value 2 is skipped; casting 2 yields an unnamed member.
/// </summary>
public enum DialogButtons : int
{
    OK = 0,
    OKCancel = 1,
    YesNoCancel = 3,
    YesNo = 4,
}

public enum ViewType : int
{
    None = 0,
    View = 1,
    Drawing = 2,
    Model = 3,
    IFC = 4,
}

internal enum ZoomTarget : int
{
    Origin = 0,
    Center = 1,
    CenterIfNeeded = 2,
    OriginNoTranslate = 3,
}

public enum ProductEdition : int
{
    Unknown = 0,
    [EditionCode("CalbedexQA")]
    CalbedexQa = 1,
    [EditionCode("CalbedexBV")]
    CalbedexBv = 2,
    [EditionCode("CyvaNix")]
    CyvaNix = 3,
    [EditionCode("CalbedexBP")]
    CalbedexBp = 4,
    [EditionCode("CalbedexFreeBIM")]
    CalbedexFreeBim = 5,
    /// <summary>
    /// Unlike the other editions except Unknown, PureBim carries no EditionCode.
    /// </summary>
    PureBim = 666,
}

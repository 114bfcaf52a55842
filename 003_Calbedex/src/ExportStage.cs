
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

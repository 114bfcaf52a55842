/// <summary>
/// Unknown comes first, so it is the default value 0.
/// </summary>
public enum ModuleKind {
    Unknown,
    Comments,
    Upload,
    ClashDetection,
    ModelSelection,
    ModelValidation,
    Collab,
}

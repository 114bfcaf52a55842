/// <summary>
/// The platform's applications a project or entry is part of.
/// </summary>
public enum ApplicationCode
{
    Unknown,
    Box,
    Build,
    BP,
    BV,
    Catalog,
    Facility,
    FM,
    Field,
    FreeBIM,
    PureBIM,
    QA,
    ReadOnly,
    Tasks,
    Transfer,
    Hidden
}

/// <summary>
/// Platform application a site runs (ApplicationTypeMapper maps the API's application types onto it); Unknown is 0, the value AcmValidator reads as none.
/// </summary>
public enum ApplicationCode
{
    Unknown,
    QA,
    BV,
    FM,
    BP,
    FreeBIM,
    PureBIM,
    Box,
    Build,
    Catalog,
    Facility,
    Field,
    Hidden,
    ReadOnly,
    Tasks,
    Transfer,
}

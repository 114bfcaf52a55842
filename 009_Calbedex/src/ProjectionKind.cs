/// <summary>
/// The coordinate system of a placed drawing (RecordInfo.Status, DocumentMetrics' unit): local, or
/// geographic or projected, each with its axes as given or swapped. Zero (unset) is Local.
/// </summary>
public enum ProjectionKind
{
    Local,
    Geographic,
    GeographicSwapped,
    Projected,
    ProjectedSwapped
}

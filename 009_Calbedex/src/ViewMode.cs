/// <summary>
/// How a sheet is placed on the page: fitted or at paper size.
/// </summary>
public enum ViewMode
{
    Fit,
    Paper,
}

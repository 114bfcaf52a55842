/// <summary>
/// Paper size a sheet is printed on; Auto picks it from the sheet, Oversize is past A0.
/// </summary>
public enum DisplayMode
{
    Auto,
    A0,
    A1,
    A2,
    A3,
    A4,
    A5,
    A6,
    A7,
    A8,
    A9,
    A10,
    Oversize,
}

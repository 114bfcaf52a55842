// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>An RGB colour; invalid until its channels are set.</summary>
public class Color
{
    public Color(byte red, byte green, byte blue)
    {
        Red = red;
        Green = green;
        Blue = blue;
        IsValid = true;
    }

    private Color()
    {
    }

    public static Color InvalidColorValue => new Color();

    public byte Red { get; }

    public byte Green { get; }

    public byte Blue { get; }

    public bool IsValid { get; }
}
}

/*
 * Pairs a sequence number with a Revit Color and lets callers compare, validate and format such
 * pairs. Equality and text output both treat a missing colour and an invalid colour as having no
 * readable channels.
 */
using Autodesk.Revit.DB;

public sealed class ColorSwatch
{
    private int sequence;
    private Color color;

    public int GetSequence()
    {
        return sequence;
    }

    public void SetSequence(int value)
    {
        sequence = value;
    }

    public Color GetColor()
    {
        return color;
    }

    public void SetColor(Color value)
    {
        color = value;
    }

    /// <summary>
    /// Two swatches match when both lack a colour, whether the swatch or its colour is null. A null
    /// on one side only, or a mismatch in IsValid, makes them differ.
    /// </summary>
    public static bool AreEqual(ColorSwatch first, ColorSwatch second)
    {
        if (first?.GetColor() == null && second?.GetColor() == null)
        {
            return true;
        }
        if (first?.GetColor() == null || second?.GetColor() == null || first.GetColor().IsValid != second.GetColor().IsValid)
        {
            return false;
        }
        // Two invalid colours have no readable channels, so only the sequences are compared.
        if (!first.GetColor().IsValid)
        {
            return first.GetSequence() == second.GetSequence();
        }
        bool sameRgb = first.GetColor().Red == second.GetColor().Red
            && first.GetColor().Green == second.GetColor().Green
            && first.GetColor().Blue == second.GetColor().Blue;
        // Valid colours match only when the sequences and all three channels agree.
        return first.GetSequence() == second.GetSequence() & sameRgb;
    }

    public bool HasValidColor()
    {
        if (GetColor() == null)
        {
            return false;
        }
        return GetColor().IsValid;
    }

    public override string ToString()
    {
        // Each channel falls back to -1 when the colour is null or invalid, so the format always
        // receives three numbers.
        int red = GetColor() == null || !GetColor().IsValid ? -1 : GetColor().Red;
        int green = GetColor() == null || !GetColor().IsValid ? -1 : GetColor().Green;
        int blue = GetColor() == null || !GetColor().IsValid ? -1 : GetColor().Blue;
        return string.Format(ResourceStringLoader.LookupString(1372487473), red, green, blue);
    }
}

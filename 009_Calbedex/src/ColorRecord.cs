/*
 * Pairs a Revit color with an integer transparency behind get and set methods, and compares or
 * prints such pairs. AreEqual and ToString both guard against a missing record, a missing color
 * and a color whose IsValid is false, because the red, green and blue channels are only read from
 * a valid color.
 */
using Autodesk.Revit.DB;

//----------------------------------------------------------------------------------------------
// file:    GeldingDiameterUtils.cs
// brief:   Color together with a transparency value
//----------------------------------------------------------------------------------------------

//==============================================================================================
/// <summary>
/// class   ColorRecord
/// brief   Color with transparency
/// </summary>
//==============================================================================================
public sealed class ColorRecord
{
    //   Transparency value
    private int transparency;
    //   Color value
    private Color color;

    //   Get transparency
    //----------------------------------------------------------------------
    public int GetTransparency()
    {
        ColorRecord self = this;
        return self.transparency;
    }
    //   Set transparency
    //----------------------------------------------------------------------
    public void SetTransparency(int n) { transparency = n; }

    //   Get color
    //----------------------------------------------------------------------
    public Color GetColor()
    {
        ColorRecord self = this;
        return self.color;
    }
    //   Set color
    //----------------------------------------------------------------------
    public void SetColor(Color n) { color = n; }

    //   Are color the same
    //----------------------------------------------------------------------
    public static bool AreEqual(ColorRecord n, ColorRecord oi)
    {
        // A null record counts the same as a record without a color, so two such records, or two
        // nulls, compare equal whatever their transparency.
        if (n?.GetColor() == null && oi?.GetColor() == null) return true;
        // From here on at least one side has a color, and the two are equal only if both have one
        // and both agree on validity.
        if (n?.GetColor() == null || oi?.GetColor() == null || n.GetColor().IsValid != oi.GetColor().IsValid) return false;
        // Two invalid colors have no readable channels, so only the transparency is compared.
        if (!n.GetColor().IsValid) return n.GetTransparency() == oi.GetTransparency();

        // Valid colors match only when all three channels and the transparency match; for example,
        // the same red, green and blue with transparency 0 and 50 gives false.
        bool e = (n.GetColor().Red == oi.GetColor().Red && n.GetColor().Green == oi.GetColor().Green && n.GetColor().Blue == oi.GetColor().Blue) &&
               n.GetTransparency() == oi.GetTransparency();

        return e;
    }

    //   Check of instance contains valid color
    //----------------------------------------------------------------------
    public bool HasValidColor()
    {
        if (GetColor() != null) return GetColor().IsValid;
        return false;
    }
    //   Print color
    //----------------------------------------------------------------------
    public override string ToString()
    {
        // Each channel falls back to -1 when the color is missing or invalid, so the text is built
        // without reading the channels of an invalid color.
        int red = (GetColor() != null && GetColor() . IsValid) ? GetColor() . Red : -1;
        int green = (GetColor() != null && GetColor() . IsValid) ? GetColor() . Green : -1;
        int blue = (GetColor() != null && GetColor() . IsValid) ? GetColor() . Blue : -1;

        return $"{StringTable.kjf(1874086975)}{red}{StringTable.kjf(1874131710)}{green}{StringTable.kjf(1874131710)}{blue}{StringTable.kjf(1874119910)}";
    }
}

internal static class FTVectorExtensions
{
    public static Vector2 ToPointD(this SharpFont.FTVector v) => new Vector2(v.X.ToDouble(), v.Y.ToDouble());
}

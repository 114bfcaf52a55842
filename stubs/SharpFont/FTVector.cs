// Stand-in for SharpFont (a FreeType binding): a point or offset in 26.6 pixels.
namespace SharpFont
{
    public struct FTVector
    {
        internal FTVector(VectorRec rec)
        {
            X = Fixed26Dot6.FromRawValue((int)rec.x.ToInt64());
            Y = Fixed26Dot6.FromRawValue((int)rec.y.ToInt64());
        }

        public Fixed26Dot6 X { get; set; }

        public Fixed26Dot6 Y { get; set; }
    }
}

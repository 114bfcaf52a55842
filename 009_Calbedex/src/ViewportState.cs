using System;

internal sealed class ViewportState
{
    public Vector2 MinCorner { get; set; } = Vector2.Zero();

    public Vector2 MaxCorner { get; set; } = Vector2.Zero();

    public BoundingBox Panel { get; set; }

    public Matrix2D Transform { get; set; } = new Matrix2D();

    public int Revision { get; set; }

    public void Translate(Vector2 offset)
    {
        MinCorner = MinCorner + offset;
        MaxCorner = MaxCorner + offset;
        // The corners, transform and optional panel are all shifted by the same offset so they
        // stay consistent with each other.
        Transform.MultiplyBy(Matrix2D.CreateTranslation(offset.X, offset.Y));
        // Panel may be unset; in that case only the corners and transform move.
        if (Panel != null)
        {
            Panel.Min += offset;
            Panel.Max += offset;
        }
    }
}

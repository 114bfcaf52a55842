/*
 * Keeps a circle that grows to enclose other circles and points, starting empty and taking on the
 * first shape merged into it. The isInitialized flag tells a real zero-radius circle from an empty
 * one: Merge copies instead of growing while it is false, and IncludePoint sets it before merging.
 */
using System;

internal sealed class BoundingCircle
{
    private Vector2 center;
    private double radius;
    private bool isInitialized;

    private BoundingCircle()
    {
        SetCenter(Vector2.Zero());
        SetRadius(0d);
    }

    public Vector2 GetCenter()
    {
        return center;
    }

    public void SetCenter(Vector2 value)
    {
        center = value;
    }

    public double GetRadius()
    {
        return radius;
    }

    public void SetRadius(double value)
    {
        radius = value;
    }

    public static BoundingCircle Create(Vector2 center, double radius)
    {
        BoundingCircle circle = new BoundingCircle();
        circle.SetRadius(radius);
        circle.SetCenter(center);
        circle.isInitialized = true;
        return circle;
    }

    public static BoundingCircle CreateEmpty()
    {
        return new BoundingCircle();
    }

    public double GetDistanceTo(Vector2 point)
    {
        return (point - GetCenter()).Length();
    }

    public bool Overlaps(BoundingCircle other)
    {
        // This is a strict test, so circles whose edges only touch, with centres exactly a radius
        // sum apart, do not overlap.
        return other.GetCenter().DistanceTo(GetCenter()) < other.GetRadius() + GetRadius();
    }

    public void Merge(BoundingCircle other)
    {
        if (other == null)
        {
            return;
        }

        if (!isInitialized)
        {
            SetCenter(other.GetCenter());
            SetRadius(other.GetRadius());
            isInitialized = other.isInitialized;
            return;
        }

        Vector2 offset = other.GetCenter() - GetCenter();
        double distance = offset.Length();
        double ownRadius = GetRadius();
        double otherRadius = other.GetRadius();
        // One circle contains the other when the distance plus the smaller radius stays within the
        // larger radius. For example, r=5 at (0,0) and r=2 at (1,0) give 1+2 <= 5, so the larger
        // circle is kept unchanged.
        if (distance + Math.Min(ownRadius, otherRadius) <= Math.Max(ownRadius, otherRadius))
        {
            if (otherRadius > ownRadius)
            {
                SetCenter(other.GetCenter());
                SetRadius(otherRadius);
            }
            return;
        }

        // The new diameter spans both far edges. For example, r=1 at (0,0) and r=1 at (4,0) give
        // radius 3, factor (3-1)/4=0.5 and centre (2,0).
        double newRadius = (distance + ownRadius + otherRadius) / 2d;
        if (distance > 0d)
        {
            double factor = (newRadius - ownRadius) / distance;
            Vector2 newCenter = GetCenter();
            newCenter.X += factor * offset.X;
            newCenter.Y += factor * offset.Y;
            SetCenter(newCenter);
        }
        SetRadius(newRadius);
    }

    public void IncludePoint(Vector2 point)
    {
        if (!isInitialized)
        {
            SetCenter(point);
            isInitialized = true;
        }

        Merge(Create(point, 0d));
    }

    public (Vector2, Vector2) GetBounds()
    {
        Vector2 extent = new Vector2(GetRadius(), GetRadius());
        // The corners are the centre minus and plus the radius on both axes.
        return (GetCenter() - extent, GetCenter() + extent);
    }
}

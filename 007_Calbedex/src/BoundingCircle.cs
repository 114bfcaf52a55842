/*
 * Keeps a circle that grows to enclose other circles and points. Of and Empty create instances,
 * MergeWith enlarges the circle to the smallest one holding both, and Expand passes a single point
 * through MergeWith as a zero-radius circle. The initialized flag tells an empty circle apart from
 * a real zero-radius circle at the origin, so the first merge copies the other circle instead of
 * also enclosing the origin.
 */
using System;

internal sealed class BoundingCircle
{
	private Vector2 center;

	private double radius;

	/// <summary>
	/// False for circles from Empty; set by Of and Expand, or copied from the other circle on the
	/// first MergeWith.
	/// </summary>
	private bool initialized;

	private BoundingCircle()
	{
		SetCenter(Vector2.Zero());
		SetRadius(0.0);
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

	public static BoundingCircle Of(Vector2 point, double radius)
	{
		BoundingCircle circle = new BoundingCircle();
		circle.SetRadius(radius);
		circle.SetCenter(point);
		circle.initialized = true;
		return circle;
	}

	public static BoundingCircle Empty()
	{
		return new BoundingCircle();
	}

	public double DistanceTo(Vector2 point)
	{
		return (point - GetCenter()).Length();
	}

	public bool Overlaps(BoundingCircle other)
	{
		// Strict comparison: circles that only touch do not count as overlapping.
		return other.GetCenter().DistanceTo(GetCenter()) < other.GetRadius() + GetRadius();
	}

	public void MergeWith(BoundingCircle other)
	{
		if (other == null)
		{
			return;
		}
		if (!initialized)
		{
			SetCenter(other.GetCenter());
			SetRadius(other.GetRadius());
			initialized = other.initialized;
			return;
		}
		Vector2 offset = other.GetCenter() - GetCenter();
		double num = offset.Length();
		double num2 = GetRadius();
		double num3 = other.GetRadius();
		// Containment case: if one circle lies inside the other, the larger is kept unchanged;
		// e.g. radii 5 and 1 with centers 2 apart gives 2 + 1 <= 5. Equal centers always land
		// here, which keeps the division below from seeing zero.
		if (num + Math.Min(num2, num3) <= Math.Max(num2, num3))
		{
			if (num3 > num2)
			{
				SetCenter(other.GetCenter());
				SetRadius(num3);
			}
			return;
		}
		// The new diameter spans both circles along the center line; e.g. radii 1 and 1 with
		// centers 4 apart give radius (4+1+1)/2 = 3, and the center moves (3-1)/4 = 0.5 of the
		// offset, 2 units toward the other circle.
		double num4 = (num + num2 + num3) / 2.0;
		if (num > 0.0)
		{
			double num5 = (num4 - num2) / num;
			Vector2 newCenter = GetCenter();
			newCenter.X += num5 * offset.X;
			newCenter.Y += num5 * offset.Y;
			SetCenter(newCenter);
		}
		SetRadius(num4);
	}

	/// <summary>
	/// Grows the circle just enough to take the point; a point already inside leaves it unchanged.
	/// </summary>
	public void Expand(Vector2 point)
	{
		// On an empty circle this places a zero-radius circle at the point, and the merge below
		// then finds the point contained and changes nothing.
		if (!initialized)
		{
			SetCenter(point);
			initialized = true;
		}
		MergeWith(Of(point, 0.0));
	}

	public (Vector2, Vector2) GetBoundsCorners()
	{
		// Returns the axis-aligned square around the circle as (min corner, max corner), the
		// center minus and plus the radius on both axes.
		Vector2 extent = new Vector2(GetRadius(), GetRadius());
		Vector2 item = GetCenter() - extent;
		Vector2 item2 = GetCenter() + extent;
		return (item, item2);
	}
}

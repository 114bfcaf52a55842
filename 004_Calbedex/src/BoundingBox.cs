/*
 * Axis-aligned rectangle stored as min and max corners. Width and Height are max minus min, and
 * their setters move only the max edge. IsEmpty is true when either extent is zero or negative, so
 * both the zero-size origin box and the inverted "undefined" box count as empty.
 */
using System;

internal struct BoundingBox
{
	#region Properties
	public double MinX;
	public double MinY;
	public double MaxX;
	public double MaxY;
	#endregion

	#region Constructors
	public BoundingBox(double MinX, double MinY, double MaxX, double MaxY)
	{
		this.MinX = MinX;
		this.MinY = MinY;
		this.MaxX = MaxX;
		this.MaxY = MaxY;
	}
	public BoundingBox(BoundingBox sourceBox)
	{
		this.MinX = sourceBox.MinX;
		this.MinY = sourceBox.MinY;
		this.MaxX = sourceBox.MaxX;
		this.MaxY = sourceBox.MaxY;
	}
	/// <param name="atOrigin">If true, bounding box will be created at the origin of the document with 0X/0Y "width/height".
	/// If false, box will be reset to an empty, "undefined" state: min = Double.MaxValue, max = Double.MinValue.</param>
	public BoundingBox(bool atOrigin)
	{
		if (atOrigin)
		{
			this.MinX = 0.0; this.MinY = 0.0;
			this.MaxX = 0.0; this.MaxY = 0.0;
		}
		else
		{
			// Inverted extremes make any real coordinate smaller than MinX and larger than MaxX,
			// so the first point folded in replaces them.
			this.MinX = Double.MaxValue; this.MinY = Double.MaxValue;
			this.MaxX = Double.MinValue; this.MaxY = Double.MinValue;
		}
	}
	#endregion

	public double Width()
	{
		BoundingBox tempsourceBox = this;
		return tempsourceBox.MaxX - this.MinX;
	}
	/// <summary>
	/// MinX stays fixed; for example, MinX 2 with width 5 gives MaxX 7.
	/// </summary>
	public void SetWidth(double newWidth)
	{
		this.MaxX = this.MinX + newWidth;
	}
	public double Height()
	{
		BoundingBox tempsourceBox = this;
		return tempsourceBox.MaxY - this.MinY;
	}
	public void SetHeight(double newHeight)
	{
		this.MaxY = this.MinY + newHeight;
	}
	public bool IsEmpty()
	{
		// Uses <=, so a box with zero width or zero height is empty.
		return this.MaxY <= this.MinY || this.MaxX <= this.MinX;
	}
	public UV1 Center()
	{
		return new UV1((this.MinX + this.MaxX) / 2.0, (this.MinY + this.MaxY) / 2.0);
	}
	/// <summary>
	/// Strict comparisons mean a point lying exactly on an edge is not contained, whereas the box
	/// overload below treats shared edges as inside.
	/// </summary>
	public bool Contains(UV1 theVector)
	{
		return theVector.X_Dim > this.MinX &&
			theVector.X_Dim < this.MaxX &&
			theVector.Y_Dim > this.MinY &&
			theVector.Y_Dim < this.MaxY;
	}
	public bool Contains(BoundingBox other)
	{
		return other.MinX >= this.MinX &&
			other.MaxX <= this.MaxX &&
			other.MinY >= this.MinY &&
			other.MaxY <= this.MaxY;
	}
	/// <summary>
	/// Boxes that only touch do not intersect: with X ranges [0,2] and [2,4], Max(0,2)=2 is not
	/// less than Min(2,4)=2, so the result is false.
	/// </summary>
	public bool Intersects(BoundingBox other)
	{
		return Math.Max(this.MinX, other.MinX) < Math.Min(this.MaxX, other.MaxX)
			&& Math.Max(this.MinY, other.MinY) < Math.Min(this.MaxY, other.MaxY);
	}
	/// <summary>
	/// Corners come in order (min,min), (max,min), (max,max), (min,max), each adjacent to the next.
	/// </summary>
	public PointList ToCorners()
	{
		PointList corners = new PointList(4);
		corners.Add(new UV1(this.MinX, this.MinY));
		corners.Add(new UV1(this.MaxX, this.MinY));
		corners.Add(new UV1(this.MaxX, this.MaxY));
		corners.Add(new UV1(this.MinX, this.MaxY));
		return corners;
	}
}

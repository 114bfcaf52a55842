/*
 * Axis-aligned 3D box held as two corners, Min and Max, with double components. It grows around
 * points or other boxes and tests and measures boxes against each other. A box from the
 * parameterless constructor starts inverted, so IsValid is false until a first point or box is
 * taken in. The Encapsulate and Include overloads change the instance in place, while Inflate,
 * Intersection and Union return new boxes. The text form is six numbers, min X Y Z then max X Y Z,
 * read with the invariant culture.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Windows.Controls;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.Windows;
using Autodesk.Revit.DB.Events;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Microsoft.Win32;
using System.Linq;
using Newtonsoft.Json;
internal sealed class BoundingBox2 : ICloneable
{
	public Vector32 Min;

	public Vector32 Max;

	/// <summary>
	/// Min starts at float.MaxValue and Max at float.MinValue, the most negative float, so the
	/// first point taken in sets both corners to it: for (1, 2, 3), Math.Min and Math.Max both give
	/// (1, 2, 3).
	/// </summary>
	public BoundingBox2()
	{
		Min = new Vector32(float.MaxValue, float.MaxValue, float.MaxValue);
		Max = new Vector32(float.MinValue, float.MinValue, float.MinValue);
	}

	/// <summary>
	/// Splits on spaces and commas and takes tokens 0 to 2 as Min and 3 to 5 as Max. Fewer than six
	/// tokens throws IndexOutOfRangeException, and a token that is not a number throws
	/// FormatException from double.Parse.
	/// </summary>
	public BoundingBox2(string text)
	{
		string[] array = text.Split(new char[2] { ' ', ',' });
		Min.X = double.Parse(array[0], Cultures.Invariant);
		Min.Y = double.Parse(array[1], Cultures.Invariant);
		Min.Z = double.Parse(array[2], Cultures.Invariant);
		Max.X = double.Parse(array[3], Cultures.Invariant);
		Max.Y = double.Parse(array[4], Cultures.Invariant);
		Max.Z = double.Parse(array[5], Cultures.Invariant);
	}

	public BoundingBox2(Vector32 min, Vector32 max)
	{
		Min = new Vector32(min.X, min.Y, min.Z);
		Max = new Vector32(max.X, max.Y, max.Z);
	}

	public BoundingBox2(BoundingBox2 other)
	{
		Min = other.Min;
		Max = other.Max;
	}

	public Vector32 Center()
	{
		return (Min + Max) * 0.5;
	}

	public Vector32 Size()
	{
		return new Vector32(Max.X - Min.X, Max.Y - Min.Y, Max.Z - Min.Z);
	}

	/// <summary>
	/// The IsValid guard matters because an inverted box has negative extents whose product can
	/// still be positive, e.g. -1 × -1 × 2 = 2.
	/// </summary>
	public double Volume()
	{
		if (IsValid())
		{
			return Width() * Height() * Depth();
		}
		return 0.0;
	}

	public double Width()
	{
		return Max.X - Min.X;
	}

	public double Height()
	{
		return Max.Y - Min.Y;
	}

	public double Depth()
	{
		return Max.Z - Min.Z;
	}

	public double MinExtent()
	{
		return Math.Min(Width(), Math.Min(Height(), Depth()));
	}

	public double MaxExtent()
	{
		return Math.Max(Width(), Math.Max(Height(), Depth()));
	}

	public bool IsValid()
	{
		if (Min.X <= Max.X && Min.Y <= Max.Y)
		{
			return Min.Z <= Max.Z;
		}
		return false;
	}

	public override string ToString()
	{
		return Min.X.ToString(StringTable.Get(1874174006), Cultures.Invariant) + StringTable.Get(1874082313) + Min.Y.ToString(StringTable.Get(1874174006), Cultures.Invariant) + StringTable.Get(1874082313) + Min.Z.ToString(StringTable.Get(1874174006), Cultures.Invariant) + StringTable.Get(1874082313) + Max.X.ToString(StringTable.Get(1874174006), Cultures.Invariant) + StringTable.Get(1874082313) + Max.Y.ToString(StringTable.Get(1874174006), Cultures.Invariant) + StringTable.Get(1874082313) + Max.Z.ToString(StringTable.Get(1874174006), Cultures.Invariant);
	}

	public void Encapsulate(Vector32 point)
	{
		Min.X = Math.Min(Min.X, point.X);
		Max.X = Math.Max(Max.X, point.X);
		Min.Y = Math.Min(Min.Y, point.Y);
		Max.Y = Math.Max(Max.Y, point.Y);
		Min.Z = Math.Min(Min.Z, point.Z);
		Max.Z = Math.Max(Max.Z, point.Z);
	}

	public void Encapsulate(Vector3 point)
	{
		Min.X = Math.Min(Min.X, point.X);
		Max.X = Math.Max(Max.X, point.X);
		Min.Y = Math.Min(Min.Y, point.Y);
		Max.Y = Math.Max(Max.Y, point.Y);
		Min.Z = Math.Min(Min.Z, point.Z);
		Max.Z = Math.Max(Max.Z, point.Z);
	}

	public void Encapsulate(IEnumerable<Vector32> points)
	{
		foreach (Vector32 item in points)
		{
			Encapsulate(item);
		}
	}

	public void Encapsulate(IEnumerable<Vector3> points)
	{
		foreach (Vector3 item in points)
		{
			Encapsulate(item);
		}
	}

	public void Encapsulate(BoundingBox2 other)
	{
		Min.X = Math.Min(Min.X, other.Min.X);
		Min.Y = Math.Min(Min.Y, other.Min.Y);
		Min.Z = Math.Min(Min.Z, other.Min.Z);
		Max.X = Math.Max(Max.X, other.Max.X);
		Max.Y = Math.Max(Max.Y, other.Max.Y);
		Max.Z = Math.Max(Max.Z, other.Max.Z);
	}

	/// <summary>
	/// Gives the same result as Encapsulate for ordinary numbers: with Min.X = 0, Max.X = 3 and a
	/// point at X = 5, Max.X becomes 5. A NaN component fails both comparisons and leaves that axis
	/// unchanged, whereas Math.Min and Math.Max would return NaN.
	/// </summary>
	public void Include(Vector3 point)
	{
		if (point.X < Min.X)
		{
			Min.X = point.X;
		}
		if (point.Y < Min.Y)
		{
			Min.Y = point.Y;
		}
		if (point.Z < Min.Z)
		{
			Min.Z = point.Z;
		}
		if (point.X > Max.X)
		{
			Max.X = point.X;
		}
		if (point.Y > Max.Y)
		{
			Max.Y = point.Y;
		}
		if (point.Z > Max.Z)
		{
			Max.Z = point.Z;
		}
	}

	public void Include(IEnumerable<Vector3> points)
	{
		foreach (Vector3 item in points)
		{
			Include(item);
		}
	}

	/// <summary>
	/// Pushes each face outward by amount into a new box and leaves this one unchanged.
	/// (0,0,0)–(2,2,2) with amount 1 gives (-1,-1,-1)–(3,3,3), and a negative amount shrinks the
	/// box and can invert it.
	/// </summary>
	public BoundingBox2 Inflate(double amount)
	{
		return new BoundingBox2(Min - new Vector32(amount, amount, amount), Max + new Vector32(amount, amount, amount));
	}

	/// <summary>
	/// Strict test: boxes that only touch do not count, so X ranges [0,1] and [1,2] give false here
	/// but true in Intersects.
	/// </summary>
	public bool Overlaps(BoundingBox2 other)
	{
		if (Min.X < other.Max.X && Max.X > other.Min.X && Min.Y < other.Max.Y && Max.Y > other.Min.Y && Min.Z < other.Max.Z)
		{
			return Max.Z > other.Min.Z;
		}
		return false;
	}

	public bool Intersects(BoundingBox2 other)
	{
		if (Min.X <= other.Max.X && other.Min.X <= Max.X && Min.Y <= other.Max.Y && other.Min.Y <= Max.Y && Min.Z <= other.Max.Z)
		{
			return other.Min.Z <= Max.Z;
		}
		return false;
	}

	/// <summary>
	/// Takes the larger Min and the smaller Max on each axis. For disjoint X ranges [0,2] and [3,5]
	/// the result has Min.X 3 and Max.X 2, so IsValid is false.
	/// </summary>
	public static BoundingBox2 Intersection(BoundingBox2 first, BoundingBox2 second)
	{
		return new BoundingBox2(new Vector32(Math.Max(first.Min.X, second.Min.X), Math.Max(first.Min.Y, second.Min.Y), Math.Max(first.Min.Z, second.Min.Z)), new Vector32(Math.Min(first.Max.X, second.Max.X), Math.Min(first.Max.Y, second.Max.Y), Math.Min(first.Max.Z, second.Max.Z)));
	}

	public static BoundingBox2 Union(BoundingBox2 first, BoundingBox2 second)
	{
		return new BoundingBox2(Vector32.Min(first.Min, second.Min), Vector32.Max(first.Max, second.Max));
	}

	/// <summary>
	/// Index bits pick max over min: bit 2 for X, bit 1 for Y, bit 0 for Z, so index 5 (binary 101)
	/// is (Max.X, Min.Y, Max.Z).
	/// </summary>
	public Vector32[] GetCorners()
	{
		return new Vector32[8]
		{
			new Vector32(Min.X, Min.Y, Min.Z),
			new Vector32(Min.X, Min.Y, Max.Z),
			new Vector32(Min.X, Max.Y, Min.Z),
			new Vector32(Min.X, Max.Y, Max.Z),
			new Vector32(Max.X, Min.Y, Min.Z),
			new Vector32(Max.X, Min.Y, Max.Z),
			new Vector32(Max.X, Max.Y, Min.Z),
			new Vector32(Max.X, Max.Y, Max.Z)
		};
	}

	public double HalfDiagonal()
	{
		return (Max - Min).Length() * 0.5;
	}

	public bool Contains(BoundingBox2 other)
	{
		if (Min.X <= other.Min.X && Max.X >= other.Max.X && Min.Y <= other.Min.Y && Max.Y >= other.Max.Y && Min.Z <= other.Min.Z)
		{
			return Max.Z >= other.Max.Z;
		}
		return false;
	}

	/// <summary>
	/// Per axis the gap is the larger of the two face separations, or 0 when the ranges overlap or
	/// touch. X ranges [0,1] and [4,5] give max(0-5, 4-1) = 3, so dx = 3.
	/// </summary>
	public double SquaredDistanceTo(BoundingBox2 other)
	{
		double dx = Math.Max(0.0, Math.Max(Min.X - other.Max.X, other.Min.X - Max.X));
		double dy = Math.Max(0.0, Math.Max(Min.Y - other.Max.Y, other.Min.Y - Max.Y));
		double dz = Math.Max(0.0, Math.Max(Min.Z - other.Max.Z, other.Min.Z - Max.Z));
		return dx * dx + dy * dy + dz * dz;
	}

	public double DistanceTo(BoundingBox2 other)
	{
		return Math.Sqrt(SquaredDistanceTo(other));
	}

	public bool ContainsPoint(Vector32 point)
	{
		if (point.X >= Min.X && point.X <= Max.X && point.Y >= Min.Y && point.Y <= Max.Y && point.Z >= Min.Z)
		{
			return point.Z <= Max.Z;
		}
		return false;
	}

	public BoundingBox2 Copy()
	{
		return new BoundingBox2
		{
			Max = Max,
			Min = Min
		};
	}

	object ICloneable.Clone()
	{
		return Copy();
	}
}

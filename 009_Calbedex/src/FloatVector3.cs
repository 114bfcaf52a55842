/*
 * A mutable three-component float vector with in-place static helpers that take ref and out
 * arguments: subtraction, negation, dot product, normalization and dominant-axis selection.
 */
using System;
using System.Globalization;

internal struct FloatVector3
{
	public FloatVector3(float x, float y, float z)
	{
		this.X = x;
		this.Y = y;
		this.Z = z;
	}

	/// <summary>
	/// Index 0 maps to X, 1 to Y and 2 to Z; any other index throws IndexOutOfRangeException on
	/// both get and set.
	/// </summary>
	public float this[int index]
	{
		get
		{
			if (index == 0)
			{
				return this.X;
			}
			if (index == 1)
			{
				return this.Y;
			}
			if (index != 2)
			{
				throw new IndexOutOfRangeException();
			}
			return this.Z;
		}
		set
		{
			if (index == 0)
			{
				this.X = value;
				return;
			}
			if (index == 1)
			{
				this.Y = value;
				return;
			}
			if (index != 2)
			{
				throw new IndexOutOfRangeException();
			}
			this.Z = value;
		}
	}

	public static void Subtract(ref FloatVector3 left, ref FloatVector3 right, out FloatVector3 result)
	{
		result.X = left.X - right.X;
		result.Y = left.Y - right.Y;
		result.Z = left.Z - right.Z;
	}

	public static void Negate(ref FloatVector3 vector)
	{
		vector.X = -vector.X;
		vector.Y = -vector.Y;
		vector.Z = -vector.Z;
	}

	public static void Dot(ref FloatVector3 left, ref FloatVector3 right, out float result)
	{
		result = left.X * right.X + left.Y * right.Y + left.Z * right.Z;
	}

	public static void Normalize(ref FloatVector3 vector)
	{
		// A zero vector gives 1/0 = infinity here, so each component becomes 0 × infinity = NaN.
		float num = vector.X * vector.X + vector.Y * vector.Y + vector.Z * vector.Z;
		num = 1f / (float)Math.Sqrt((double)num);
		vector.X *= num;
		vector.Y *= num;
		vector.Z *= num;
	}

	public static int DominantAxis(ref FloatVector3 vector)
	{
		// Ties keep the lower axis because both tests use strict greater-than; for (1, -3, 2), Y
		// wins the first test and Z loses the second, since 2 is not greater than 3, so the result
		// is 1.
		int num = 0;
		if (Math.Abs(vector.Y) > Math.Abs(vector.X))
		{
			num = 1;
		}
		if (Math.Abs(vector.Z) > Math.Abs((num == 0) ? vector.X : vector.Y))
		{
			num = 2;
		}
		return num;
	}

	public override string ToString()
	{
		// The invariant culture keeps the decimal separator independent of the machine locale.
		return string.Format(CultureInfo.InvariantCulture.NumberFormat, StringTable.kjf(1874134348), new object[]
		{
			this.X,
			this.Y,
			this.Z
		});
	}

	public float X;

	public float Y;

	public float Z;

	public static readonly FloatVector3 Empty = new FloatVector3(0f, 0f, 0f);
}

using System;
using System.Collections.Generic;

public struct Vector2D
{
	public double X;

	public double Y;
}

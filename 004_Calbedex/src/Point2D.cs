using System;
using System.Collections.Generic;

public struct Point2D
{
	public double X;

	public double Y;
}

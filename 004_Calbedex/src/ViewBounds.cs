using System;
using System.Collections.Generic;

internal sealed class ViewBounds
{
	public double X;

	public double Y;

	public double Z;

	public double Scale;

	public bool IsLocked;
}

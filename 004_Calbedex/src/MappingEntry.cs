using System;
using System.Collections.Generic;

internal sealed class MappingEntry
{
	public string Key;

	public double Scale;

	public int Row;

	public int Column;

	public int Width;

	public int Height;

	public double OffsetX;

	public double OffsetY;
}

/*
 * Captures a sheet's index, two corner vectors and scale from either an ExtentManifestWriter or a
 * DrawingElement.
 */
using System;

public sealed class SheetSummary
{
	public int Index;

	public Vector3 MinCorner;

	public Vector3 MaxCorner;

	public double Scale;

	public bool IsSheetFile;

	public SheetSummary(ExtentManifestWriter writer, double scale)
	{
		Index = writer.scaleFactor;
		MinCorner = new Vector3(writer.AxisU.X, writer.AxisU.Y, writer.AxisU.Z);
		MaxCorner = new Vector3(writer.AxisV.X, writer.AxisV.Y, writer.AxisV.Z);
		Scale = scale;
		// The type comparison is exact, so a subclass of DbeSheetFile, or of Panel below, gives
		// false.
		IsSheetFile = writer.GetType() == typeof(Calbedex.Plugins.Revit.DbeSheetFile);
	}

	public SheetSummary(DrawingElement element, double scale)
	{
		Index = element.Zoom;
		MinCorner = element.ExtentX;
		MaxCorner = element.ExtentY;
		Scale = scale;
		IsSheetFile = element.GetType() == typeof(Panel);
	}
}

/*
 * Copies a sheet's scale, U and V axes and a caller-given rotation from either of two sheet
 * sources. IsSheet is true only when the runtime type is exactly DbeSheetFile or LayoutGroup, so
 * subclasses give false.
 */
using Autodesk.Revit.DB;
using Calbedex.Plugins.Revit;

public sealed class ElementBounds
{
	public int Id = 0;

	public Vector32 Min;

	public Vector32 Max;

	public double Tolerance = 0.0;

	public bool IsSheet = false;

	public ElementBounds(ManifestWriter sheetFileInfo, double sheetRotation)
	{
		Id = sheetFileInfo.scale;
		Min = new Vector32(sheetFileInfo.axisU.X, sheetFileInfo.axisU.Y, sheetFileInfo.axisU.Z);
		Max = new Vector32(sheetFileInfo.axisV.X, sheetFileInfo.axisV.Y, sheetFileInfo.axisV.Z);
		Tolerance = sheetRotation;
		IsSheet = sheetFileInfo.GetType() == typeof(DbeSheetFile);
	}

	public ElementBounds(SheetElement sheetOut, double sheetRotation)
	{
		Id = sheetOut.ScaleFactor;
		Min = sheetOut.AxisU;
		Max = sheetOut.AxisV;
		Tolerance = sheetRotation;
		IsSheet = sheetOut.GetType() == typeof(LayoutGroup);
	}
}

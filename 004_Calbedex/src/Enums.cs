using System.CodeDom.Compiler;
using System.Runtime.Serialization;

public enum ProjectStage
{
	None = 0,
	Prod = 1,
	Dev = 2,
	Local = 3,
	LocalDev = 4,
	LocalProd = 5,
	DevSds = 6,
	Stage = 7,
	Regression = 8,
	Hotfix = 9
}

public enum ViewKind
{
	None = 0,
	View = 1,
	Drawing = 2,
	Model = 3,
	Ifc = 4
}

internal enum CadSoftware
{
	Revit = 1,
	ArchiCAD = 2,
	Navisworks = 3,
	Tekla = 4
}

public enum DrawingKind
{
	Drawing = 0,
	FloorPlan = 1,
	CeilingPlan = 2,
	EngineeringPlan = 3,
	AreaPlan = 4,
	Elevation = 5,
	Section = 20,
	Detail = 21,
	Sheet = 30,
	Document = 40
}

public enum CollabFeature
{
	Unknown = 0,
	Comments = 1,
	Upload = 2,
	ClashDetection = 3,
	ModelSelection = 4,
	ModelValidation = 5,
	Collab = 6
}

internal enum AuthMethod
{
	NordeBexAuth = 1,
	ServiceToken = 2
}

internal enum ScaleMode
{
	Letterbox = 0,
	Fill = 1,
	Fixed = 2
}

internal enum AnchorMode
{
	Origin = 0,
	Center = 1,
	CenterIfNeeded = 2,
	OriginNoTranslate = 3
}

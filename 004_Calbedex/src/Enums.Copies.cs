using System.CodeDom.Compiler;
using System.Runtime.Serialization;

public enum SourceKind
{
	Unknown = -1,
	Invalid = 0,
	PointCloud = 1,
	Image360 = 2,
	Image2D = 3
}

internal enum HashAlgorithm
{
	Md5 = 10,
	Sha1 = 1,
	Sha256 = 2,
	Sha512 = 3
}

[GeneratedCode("NJsonSchema", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal enum BuildRole
{
	[EnumMember(Value = "Build_Admin")]
	Build_Admin = 0,
	[EnumMember(Value = "Build_Service")]
	Build_Service = 1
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

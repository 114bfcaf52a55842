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

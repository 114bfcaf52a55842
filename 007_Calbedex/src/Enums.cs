using System.Runtime.Serialization;



[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal enum BuildRole
{
    [EnumMember(Value = "Build_Admin")]
    Build_Admin = 0,

    [EnumMember(Value = "Build_Service")]
    Build_Service = 1
}

internal enum ImageFitMode
{
    Letterbox, Fill, Fixed
}





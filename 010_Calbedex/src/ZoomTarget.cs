using System.CodeDom.Compiler;
using System.Runtime.Serialization;

internal enum ZoomTarget
{
    Origin = 0,
    Center = 1,
    CenterIfNeeded = 2,
    OriginNoTranslate = 3,
}

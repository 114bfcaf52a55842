using System.Collections.Generic;

using Autodesk.Revit.DB.Architecture;

internal enum ZoomOrigin : int
{
    Origin = 0,
    Center = 1,
    CenterIfNeeded = 2,
    OriginNoTranslate = 3,
}

/*
 * Attribute that can be applied any number of times to an assembly, property or field, keeping the
 * one string given to its constructor and returning it from Value.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;

[System.AttributeUsage(System.AttributeTargets.Assembly | System.AttributeTargets.Property | System.AttributeTargets.Field,
    AllowMultiple = true)]
public sealed class ExportName : System.Attribute
{
    private readonly string _Digestible;

    public ExportName([MarkerAttribute3] string digestible)
    {
        _Digestible = digestible;
    }

    [MarkerAttribute3]
    public string Value
    {
        get
        {
            return _Digestible;
        }
    }
}

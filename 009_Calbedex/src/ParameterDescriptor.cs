using Autodesk.Revit.DB;

//----------------------------------------------------------------------------------------------
// file:    ParameterMappings.cs
// brief:   Description of a parameter
//----------------------------------------------------------------------------------------------
#region Structures

//==============================================================================================
/// <summary>
/// struct  ParameterDescriptor
/// brief   Describes a parameter by name, label, category, unit and built-in parameter
/// </summary>
//==============================================================================================
public struct ParameterDescriptor
{
    //   Parameter name
    public string Name;
    //   Label
    public string Label;
    //   Category
    public string Category;
    //   Unit
    public string Unit;
    //   Default constructor
    public ParameterDescriptor(string name, string label, string category, string unit, Autodesk.Revit.DB.BuiltInParameter parameterId = BuiltInParameter.INVALID)
    {
        // ParameterId defaults to INVALID when no built-in parameter is given.
        Name = name; Label = label; Category = category; Unit = unit;
        ParameterId = parameterId;
    }

    //   Built-in parameter
    //----------------------------------------------------------------------
    public BuiltInParameter ParameterId;
}
#endregion

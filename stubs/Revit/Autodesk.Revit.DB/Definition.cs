// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public abstract class Definition
{
    protected Definition(string name, ForgeTypeId dataType)
    {
        Name = name;
        DataType = dataType;
    }

    public string Name { get; }

    private ForgeTypeId DataType { get; }

    public ForgeTypeId GetDataType() => DataType;

    private ForgeTypeId GroupTypeId { get; } = new ForgeTypeId(string.Empty);

    public ForgeTypeId GetGroupTypeId() => GroupTypeId;
}
}

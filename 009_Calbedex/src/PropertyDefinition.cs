/// <summary>
/// A property (metadata column) of the project's models, as the host services list them: its id
/// and its place among the columns.
/// </summary>
public interface PropertyDefinition
{
    Identifier2 __n2ded20d5008af89fc3d9b716();

    int? gzi();
}

/// <summary>
/// An OperationResult that also carries one ModelRef, stored and returned unchanged through
/// UserDiscipline.
/// </summary>
public sealed class FilterSet : OperationResult
{
    private ModelRef userDiscipline;

    public ModelRef UserDiscipline
    {
        get
        {
            return userDiscipline;
        }
        set
        {
            userDiscipline = value;
        }
    }
}
